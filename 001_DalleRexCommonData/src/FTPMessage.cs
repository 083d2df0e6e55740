/*
 * Carries one FTP transfer message, keeping the payload both as raw bytes and as a UTF-8 decoded
 * string. It also holds the serial number, source, destination, logger type, data kind and alarm
 * prefix. The string constructor builds a command message through the full constructor and then
 * fills in the content itself.
 */
using System.Collections.Generic;
using System.Text;
using DalleRex.CommonData;

namespace DalleRex.CommonData
{
    public class FTPMessage : MessageBase
    {
        public List<string> Details { get; set; }
        public string SerialNumber { get; private set; }
        public string Source { get; private set; }
        /// <summary>
        /// Hides the base Destination with a string view; reading it casts the base value, which
        /// the constructor sets to a string.
        /// </summary>
        public new string Destination
        {
            get
            {
                return (string)base.Destination;
            }
            private set
            {
                base.Destination = value;
            }
        }
        public new string Content
        {
            get
            {
                return (string)base.Content;
            }
            private set
            {
                base.Content = value;
            }
        }
        public byte[] ByteContent { get; private set; }

        public string LoggerType { get; private set; }

        public FtpDataType DataType { get; private set; }

        public string AlarmPrefix { get; private set; }

        /// <summary>
        /// Reads ByteContent directly, so it needs a message that was built with non-null bytes.
        /// </summary>
        public int Size
        {
            get
            {
                return ByteContent.Length;
            }
        }

        /// <summary>
        /// Passes null bytes so the full constructor skips decoding, then stores the text and its
        /// UTF-8 encoding; source, destination and alarm prefix are empty.
        /// </summary>
        public FTPMessage(string serialNumber, string message, string loggertype)
            : this(serialNumber, null, loggertype, FtpDataType.CommandData, "", "", "")
        {
            Content = message;
            ByteContent = System.Text.Encoding.UTF8.GetBytes(message);
        }
        public FTPMessage(string serialNumber, byte[] message, string loggertype, FtpDataType dataType, string source, string destination, string alarmPrefix)
        {
            if (message != null)
            {
                Content = System.Text.Encoding.UTF8.GetString(message);
                ByteContent = message;
            }
            SerialNumber = serialNumber;
            Destination = destination;
            Source = source;
            LoggerType = loggertype;
            DataType = dataType;
            AlarmPrefix = alarmPrefix;
        }

        public enum FtpDataType
        {
            LoggedData = 0,
            AlarmData = 1,
            AlarmClearData = 2,
            CommandData = 3,
            Unknown = 4,
        }
    }
}
