using System;

namespace Valmebex.Logger.DeltaSeries
{
    /// <summary>
    /// The answer to a conflict check for a new logger.
    /// </summary>
    public class DeltaSaveResponseArgs : EventArgs
    {
        public DeltaSaveResponse Response { get; private set; }

        public DeltaSaveResponseArgs(DeltaSaveResponse response)
        {
            this.Response = response;
        }
    }
}
