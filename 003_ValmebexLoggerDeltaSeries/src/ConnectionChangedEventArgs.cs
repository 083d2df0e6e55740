/*
 * Carries the logger whose connection changed and whether the connection is new; the one-argument
 * constructor leaves IsNewConnection at false.
 */
namespace Valmebex.Logger.DeltaSeries
{
    /// <summary>
    /// Provides information on a logger connection changed state change.
    /// </summary>
    public class ConnectionChangedEventArgs
    {
        private DeltaLogger m_Logger = null;
        /// <summary>
        /// Defaults to false; only the two-argument constructor can set it.
        /// </summary>
        private bool m_IsNewConnection = false;

        public DeltaLogger ChangedLogger
        {
            get { return m_Logger; }
        }

        public bool IsNewConnection
        {
            get { return m_IsNewConnection; }
        }
        public ConnectionChangedEventArgs(DeltaLogger changedLogger)
        {
            m_Logger = changedLogger;
        }

        public ConnectionChangedEventArgs(DeltaLogger changedLogger, bool isNewConnection)
        {
            m_Logger = changedLogger;
            m_IsNewConnection = isNewConnection;
        }
        
    }
}
