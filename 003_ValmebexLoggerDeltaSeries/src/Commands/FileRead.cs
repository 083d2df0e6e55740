using System;
using System.Collections.Generic;
using Valmebex.Communications.USB;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// Reads any file from the logger's card as lines of text.
    /// </summary>
    public class FileRead : FileBase
    {
        private List<string> m_Lines = new List<string>();

        public FileRead(string filePath)
            : base(filePath, "#", "d")
        {
        }

        /// <summary>
        /// The lines of the file last read, without their line ends.
        /// </summary>
        public IEnumerable<string> Lines
        {
            get { return m_Lines; }
        }

        public override bool ParseContent(string content)
        {
            var lines = new List<string>(content.Split(new[] { "\r\n" }, StringSplitOptions.None));
            // A file ending in a line end has no line after it.
            if (lines.Count > 0 && lines[lines.Count - 1].Length == 0)
                lines.RemoveAt(lines.Count - 1);
            m_Lines = lines;
            return true;
        }

        public override byte[] GetFileContents()
        {
            return USBDevice.Encoding.GetBytes(m_Lines.Count == 0 ? string.Empty : string.Join("\r\n", m_Lines.ToArray()) + "\r\n");
        }
    }
}
