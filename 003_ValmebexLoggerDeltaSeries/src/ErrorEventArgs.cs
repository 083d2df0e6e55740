/*
 * Event data pairing a logger with its list of event reports; the list is stored as passed in, not
 * copied.
 */
using System.Collections.Generic;

namespace Valmebex.Logger.DeltaSeries
{
    /// <summary>
    /// Provides information on a logger error event.
    /// </summary>
    public class ErrorEventArgs : LoggerEventArgs
    {
        private List<EventReport> m_errors = null;

        public List<EventReport> Errors
        {
            get { return m_errors; }
        }

        public ErrorEventArgs(DeltaLogger logger, List<EventReport> errors)
            : base(logger)
        {
            m_errors = errors;
        }
    }
}
