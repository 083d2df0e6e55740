/*
 * Event report raised when a logger disconnects; it holds the disconnected logger and returns
 * fixed resource strings for its text and category.
 */
using Valmebex.Logger.DeltaSeries.Commands;

namespace Valmebex.Logger.DeltaSeries
{
    public class DisconnectErrorReport : EventReport
    {
        private DeltaLogger m_DisconnectedLogger;
        public DeltaLogger DisconnectedLogger
        {
            get { return m_DisconnectedLogger; }
            set { m_DisconnectedLogger = value; }
        }

        public DisconnectErrorReport(DeltaLogger disconnectedLogger, DeltaCommand commandBeingSent)
        {
            m_DisconnectedLogger = disconnectedLogger;
        }

        /// <summary>
        /// The text does not vary with the logger, so every disconnect report gives the same
        /// description.
        /// </summary>
        protected override string GenerateReportString()
        {
            return Resources.String_ErrorDesc_LoggerDisconnect;
        }

        protected override string GetCategoryName()
        {
            return Resources.String_ErrorType_LoggerDisconnected;
        }
    }
}
