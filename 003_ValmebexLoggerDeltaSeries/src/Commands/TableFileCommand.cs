/*
 * Serialises and parses a per-channel table file whose text is a minimum depth, a maximum depth,
 * an entry count and then the entry lines, all separated by CR LF and formatted with the invariant
 * culture. GetFileContents builds that text from the four properties and encodes it with the USB
 * device encoding, and ParseContent splits received text back into the same properties.
 */
using System;
using System.Text;
using Valmebex.Communications.USB;
using System.Globalization;
using System.Linq;

namespace Valmebex.Logger.DeltaSeries.Commands
{
	public class TableFileCommand : FileBase, IFileSystemCommand
	{
		/// <summary>
		/// The file name is a format string, so a "{0}" in it is replaced by the channel number.
		/// </summary>
		public TableFileCommand(int ChannelNumber, string filename)
			:base(String.Format(filename, ChannelNumber),"#","d")
		{
            IsVolatile = false;
		}

        public float MinimumDepth
        {
            get;
            set;
        }
        public float MaximumDepth
        {
            get;
            set;
        }
        public int NumberEntries
        {
            get;
            set;
        }
        public string Entries
        {
            get;
            set;
        }

		public override byte[] GetFileContents()
		{
			return USBDevice.Encoding.GetBytes(UpdateWriteCommand());
        }

        /// <summary>
        /// Entries is appended unchanged, so it must already carry its own CR LF separators for the
        /// device to see separate lines.
        /// </summary>
        private string UpdateWriteCommand()
        {
            return MinimumDepth.ToString(CultureInfo.InvariantCulture) + "\r\n" + MaximumDepth.ToString(CultureInfo.InvariantCulture) + "\r\n" + NumberEntries.ToString(CultureInfo.InvariantCulture) + "\r\n" + Entries;
        }

        /// <summary>
        /// For "0.5\r\n10\r\n2\r\na\r\nb" this sets MinimumDepth 0.5, MaximumDepth 10,
        /// NumberEntries 2 and Entries "a\r\nb\r\n". A non-numeric header line makes Parse throw
        /// out of ParseContent.
        /// </summary>
        private CommandFormatErrorReport ParseLines(String[] lines)
        {
            if (lines.Length > 3)
            {
                MinimumDepth = float.Parse(lines[0], CultureInfo.InvariantCulture);
                MaximumDepth = float.Parse(lines[1], CultureInfo.InvariantCulture);
                NumberEntries = int.Parse(lines[2], CultureInfo.InvariantCulture);
                Entries = "";
                for (int lineIndex = 3; lineIndex < lines.Count(); lineIndex++)
                {
                    // Every entry line, the last included, gets a trailing CR LF, which matches
                    // what UpdateWriteCommand expects when writing Entries back.
                    Entries+= lines[lineIndex] + "\r\n";
                }
            }
            return null;
        }

		public override bool ParseContent(string content)
		{
            // Splitting on both characters with RemoveEmptyEntries drops blank lines, so "\r\n"
            // pairs never produce empty entries.
            string[] lines = content.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            ParseLines(lines);
			// Content too short for ParseLines leaves the table as it was, and the read fails.
			return lines.Length > 3;
		}


        public string FilePath
        {
            get 
            { 
                return base.FilePath.Value; 
            }
        }
	}
}
