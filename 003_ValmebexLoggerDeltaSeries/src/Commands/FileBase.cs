using System;
using Valmebex.Communications.USB;
using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// A file on the logger's card as a command. Its first field is the file path. It is read with
    /// "#FREAD,path"; the logger answers "dFREAD=path" and the file's lines after it (CRLF). It is
    /// written by sending its content (GetFileContents) with DeltaBaseDevice.WriteFile.
    /// </summary>
    public abstract class FileBase : DeltaCommand
    {
        public const string ReadPrefix = "FREAD";

        protected FileBase(string filePath, string sendPrefix, string receivePrefix)
            : base(ReadPrefix, sendPrefix, receivePrefix)
        {
            Fields.Add(new FieldString(filePath));
            IsVolatile = true;
        }

        public FieldString FilePath
        {
            get { return (FieldString)Fields[0]; }
        }

        /// <summary>
        /// False for a file the logger keeps, such as a table; true for one it may rewrite itself.
        /// </summary>
        public bool IsVolatile { get; set; }

        /// <summary>
        /// The file as it is to be written to the card.
        /// </summary>
        public abstract byte[] GetFileContents();

        /// <summary>
        /// Reads the file's text. By default the fields after the path take the lines in order,
        /// and the last of them the rest of the text.
        /// </summary>
        public virtual bool ParseContent(string content)
        {
            var lines = content.Split(new[] { "\r\n" }, Fields.Count - 1 > 0 ? Fields.Count - 1 : 1, StringSplitOptions.None);
            var parsed = true;
            for (var i = 1; i < Fields.Count && i - 1 < lines.Length; i++)
                parsed &= Fields[i].Parse(lines[i - 1]);
            return parsed;
        }

        /// <summary>
        /// The read request for any format but Receive, which gives the reply with the file's
        /// content, so that Parse reads back ToString().
        /// </summary>
        public override string ToString(CommandFormat format)
        {
            if (format == CommandFormat.Receive)
                return ReceivePrefix + CommandPrefix + "=" + FilePath.Value + "\r\n" + USBDevice.Encoding.GetString(GetFileContents());
            return SendPrefix + CommandPrefix + "," + FilePath.Value;
        }

        /// <summary>
        /// A reply counts only when its first line names this file.
        /// </summary>
        public override bool VerifyResponse(string text)
        {
            if (!base.VerifyResponse(text))
                return false;
            return string.Equals(ReplyHeader(text), FilePath.Value, StringComparison.OrdinalIgnoreCase);
        }

        protected override bool OnParse(string text, out CommandFormatErrorReport error)
        {
            error = null;
            if (!VerifyResponse(text))
            {
                error = new WrongPrefixErrorReport(text, this);
                return false;
            }
            var lineEnd = text.IndexOf("\r\n", StringComparison.Ordinal);
            if (!ParseContent(lineEnd < 0 ? string.Empty : text.Substring(lineEnd + 2)))
            {
                error = new InvalidFormatErrorReport(text, this);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The content of another file command of the same kind, through its reply form.
        /// </summary>
        public override void CopyFrom(DeltaCommand other)
        {
            var file = other as FileBase;
            if (file == null)
                return;
            CommandFormatErrorReport error;
            OnParse(ReceivePrefix + CommandPrefix + "=" + FilePath.Value + "\r\n" + USBDevice.Encoding.GetString(file.GetFileContents()), out error);
        }

        private string ReplyHeader(string text)
        {
            var header = text.Substring(ReceivePrefix.Length + CommandPrefix.Length + 1);
            var lineEnd = header.IndexOfAny(new[] { '\r', '\n' });
            return lineEnd < 0 ? header : header.Substring(0, lineEnd);
        }
    }
}
