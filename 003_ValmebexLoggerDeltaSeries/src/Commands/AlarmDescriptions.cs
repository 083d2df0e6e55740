using System;
using System.Text;
using Valmebex.Logger.DeltaSeries.Fields;
using Valmebex.Communications.USB;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    #region Descriptions
    /// <summary>The format of this file is Channel description, high state description, low state description with each on their own line.</summary>
    public class AlarmDescriptions : FileBase, IFileSystemCommand
    {

        #region Fields

        private ChannelIndex m_ChannelIndex;
        private string m_ChannelDescription;

        #endregion Fields

        /// <summary>Gets or sets the description associated with this channel being in an alarm state.</summary>
        public string ChannelDescription
        {
            get { return m_ChannelDescription; }
            set { m_ChannelDescription = value; }
        }
        /// <summary>Gets or sets the description associated with this channel's digital input being high.</summary>
        public String HighStateDescription { get; set; }
        /// <summary>Gets or sets the description associated with this channel's digital input being low.</summary>
        public String LowStateDescription { get; set; }
        /// <summary>Gets the file path associated with the alarm description file.</summary>
        public String FilePath { get { return base.FilePath.Value; } }

        public override byte[] GetFileContents()
        {
            // Three lines joined by CRLF with no trailing newline. A null description becomes an
            // empty line.
            String stringToSend = ChannelDescription + "\r\n" + HighStateDescription + "\r\n" + LowStateDescription;
            return USBDevice.Encoding.GetBytes(stringToSend);
        }

        /// <summary>The constructor for the alarm description file system command.</summary>
        /// <param name="index">The index of the channel whose description is the subject of this command.</param>
        public AlarmDescriptions(ChannelIndex index)
            : base("\\Config\\ALM" + index + ".TXT", "#", "d")
        {
            m_ChannelIndex = index;
        }

        public override bool ParseContent(String content)
        {
            // Empty lines are kept, so a blank description keeps its place.
            string[] msgArray = content.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            // The three lines GetFileContents writes fill the three descriptions in order. With
            // fewer lines, nothing is changed and false is returned.
            if (msgArray.Length > 2)
            {
                ChannelDescription = msgArray[0];
                HighStateDescription = msgArray[1];
                LowStateDescription = msgArray[2];
                return true;
            }
            else
                return false;
        }
    }
    #endregion Descriptions

}
