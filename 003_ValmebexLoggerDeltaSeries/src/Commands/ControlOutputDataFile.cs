using System;
using System.Collections.Generic;
using System.Linq;
using Valmebex.Communications.USB;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// One line of the control output log: what the output did, and when. The event code (Q, T, I,
    /// R, EH, EL, CH or CL) is the last comma-separated value of the line;
    /// ControlOutputDescriptions.SetDescriptions replaces it with its description.
    /// </summary>
    public class ControlOutputEvent
    {
        private readonly string m_Record;

        /// <summary>Gets or sets the event code, or its description once set.</summary>
        public string Description { get; set; }

        /// <summary>
        /// Splits a log line into its record (time stamp and output) and its event code.
        /// </summary>
        /// <param name="line">A line of the control output log.</param>
        public ControlOutputEvent(string line)
        {
            var split = line.LastIndexOf(',');
            m_Record = line.Substring(0, split + 1);
            Description = line.Substring(split + 1).Trim();
        }

        /// <summary>
        /// The line as logged, with the current description in place of the code.
        /// </summary>
        public override string ToString()
        {
            return m_Record + Description;
        }
    }

    /// <summary>
    /// The control output log read from the logger's SD card: one event per line.
    /// </summary>
    public class ControlOutputDataFile : FileBase
    {
        private readonly List<ControlOutputEvent> m_Data = new List<ControlOutputEvent>();

        /// <summary>Gets the events, in file order.</summary>
        public IEnumerable<ControlOutputEvent> Data { get { return m_Data; } }

        /// <summary>
        /// Builds the command for a control output log file.
        /// </summary>
        /// <param name="filePath">The path of the file on the logger.</param>
        public ControlOutputDataFile(string filePath)
            : base(filePath, "#", "d")
        {
        }

        /// <summary>
        /// Replaces the events with those of the file; blank lines are skipped.
        /// </summary>
        public override bool ParseContent(string content)
        {
            m_Data.Clear();
            foreach (var line in content.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                m_Data.Add(new ControlOutputEvent(line));
            return true;
        }

        /// <summary>
        /// The events, one per line, joined by CRLF.
        /// </summary>
        public override byte[] GetFileContents()
        {
            return USBDevice.Encoding.GetBytes(string.Join("\r\n", m_Data.Select(e => e.ToString()).ToArray()));
        }
    }
}
