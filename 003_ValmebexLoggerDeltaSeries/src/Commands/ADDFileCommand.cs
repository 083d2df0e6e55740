/*
 * Reads and writes a per-channel table file holding a minimum depth, a maximum depth, an entry
 * count and the entry lines. GetFileContents builds the text with UpdateWriteCommand and encodes
 * it with USBDevice.Encoding, while ParseContent splits received text into lines and fills the
 * properties back.
 */
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Valmebex.Communications.USB;
using DalleRex.CommonData;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    public class ADDFileCommand : FileBase, IFileSystemCommand
    {
        const string m_filename = @"\CONFIG\{0}ftable.cal";

        /// <summary>
        /// Channel 2, for example, gives the path \CONFIG\2ftable.cal.
        /// </summary>
        public ADDFileCommand(int ChannelNumber)
            : base(string.Format(m_filename, ChannelNumber), "#", "d")
        {
            IsVolatile = false;
        }
        public float MinimumDepth { get; set; }
        public float MaximumDepth { get; set; }
        public int NumberEntries { get; set; }
        public string Entries { get; set; }

        public override byte[] GetFileContents()
        {
            return USBDevice.Encoding.GetBytes(UpdateWriteCommand());
        }


        private string UpdateWriteCommand()
        {
            // The three numbers use the current culture, each ended by CRLF; Entries is appended
            // as is, so it carries its own line ends.
            string strResult = MinimumDepth.ToString() + "\r\n";
            strResult = strResult + MaximumDepth.ToString() + "\r\n";
            strResult = strResult + NumberEntries.ToString() + "\r\n";
            strResult += Entries;
            return strResult;
        }

        private CommandFormatErrorReport ParseLines(string[] lines)
        {
            // With three lines or fewer the properties stay unchanged; an unparsable number
            // throws.
            if (lines.Length > 3)
            {
                MinimumDepth = float.Parse(lines[0]);
                MaximumDepth = float.Parse(lines[1]);
                NumberEntries = int.Parse(lines[2]);
                Entries = "";
                for (int n = 3; n < lines.Count(); n++)
                {
                    Entries += lines[n] + "\r\n";
                }
            }
            return null;
        }


        public override bool ParseContent(string content)
        {
            // Empty entries are dropped, so CRLF pairs and blank lines yield no lines.
            ParseLines(content.Split(new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries));
            return true;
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
