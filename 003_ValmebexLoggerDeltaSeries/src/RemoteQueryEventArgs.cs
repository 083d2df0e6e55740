/*
 * Describes a batch of commands about to go to a logger over a given communication method, along
 * with a description. Handlers can set Cancel, which starts false; every other value is fixed at
 * construction.
 */
using System;

namespace Valmebex.Logger.DeltaSeries
{
    public class RemoteQueryEventArgs : EventArgs
    {
        public bool Cancel
        {
            get;
            set;
        }
        public string[] Commands
        {
            get;
            private set;
        }
        public int NumberOfCommands
        {
            get
            {
                // Reads Commands.Length directly, so a null command array makes this property
                // throw.
                return Commands.Length;
            }
        }
        public string Description
        {
            get;
            private set;
        }
        public DeltaLogger Logger
        {
            get;
            private set;
        }
        public CommunicationMethod CommsMethod
        {
            get;
            private set;
        }

        public RemoteQueryEventArgs(DeltaLogger logger,string[] commands, string description, CommunicationMethod commsMethod)
        {
            Logger = logger;
            Cancel = false;
            Commands = commands;
            Description= description;
            CommsMethod = commsMethod;
        }
    }
}
