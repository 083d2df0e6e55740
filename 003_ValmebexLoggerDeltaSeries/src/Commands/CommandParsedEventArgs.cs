using System;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    public class CommandParsedEventArgs : EventArgs
    {
        /// <summary>
        /// The reply the command was read from.
        /// </summary>
        public string Response { get; private set; }

        public CommandParsedEventArgs(string response)
        {
            Response = response;
        }
    }
}
