/*
 * Event data that carries the new-logger arguments for a conflict check and lets a handler hand
 * back a save response, which starts as null.
 */
using System;

namespace Valmebex.Logger.DeltaSeries
{
    public class CheckConflictsEventArgs : EventArgs
    {
        public DeltaSaveResponseArgs Response { get; set; }

        public NewLoggerArguments NewLoggerArguments { get; private set; }

        public CheckConflictsEventArgs(NewLoggerArguments createSiteArgs)
        {
            NewLoggerArguments = createSiteArgs;
            Response = null;
        }
    }
}
