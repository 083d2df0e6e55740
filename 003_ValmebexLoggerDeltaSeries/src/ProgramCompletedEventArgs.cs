/*
 * Extends a logger's task-completion arguments with a flag recording whether commands were sent,
 * alongside success and the event reports.
 */
using System.Collections.Generic;

namespace Valmebex.Logger.DeltaSeries
{
    public class ProgramCompletedEventArgs : TaskCompleteEventArgs
    {
        public bool SentCommands { get; set; }

        public ProgramCompletedEventArgs(DeltaLogger logger, bool success, bool sentCommands, List<EventReport> reports)
            : base(logger, success, reports)
        {
            this.SentCommands = sentCommands;
        }
    }
}
