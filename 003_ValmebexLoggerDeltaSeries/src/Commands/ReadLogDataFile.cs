using Valmebex.Communications.USB;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// A logged data file read from the logger's SD card, kept as the text the logger wrote.
    /// </summary>
    public class ReadLogDataFile : FileBase
    {
        private string m_Content = string.Empty;

        /// <summary>
        /// Builds the command for a logged data file.
        /// </summary>
        /// <param name="filePath">The path of the file on the logger.</param>
        public ReadLogDataFile(string filePath)
            : base(filePath, "#", "d")
        {
        }

        /// <summary>
        /// Keeps the file's text.
        /// </summary>
        public override bool ParseContent(string content)
        {
            m_Content = content;
            return true;
        }

        /// <summary>
        /// The file's text, in the logger's encoding.
        /// </summary>
        public override byte[] GetFileContents()
        {
            return USBDevice.Encoding.GetBytes(m_Content);
        }
    }
}
