using System;
using System.Collections.Generic;

namespace Valmebex.Logger.DeltaSeries
{
    /// <summary>
    /// Provides information on a completed task.
    /// </summary>
    public class TaskCompleteEventArgs : LoggerEventArgs
    {
        /// <summary>
        /// Settable, so a handler can overwrite the outcome after the event is raised.
        /// </summary>
        public bool Success { get; set; }
        public EventReport[] ErrorReports { get; private set; }

        public TaskCompleteEventArgs(DeltaLogger logger, bool success, List<EventReport> reports)
            : base(logger)
        {
            // A null reports list throws here. The array is a snapshot, so later additions to the
            // list do not appear in ErrorReports.
            ErrorReports = reports.ToArray();
            Success = success;
        }
    }

    /// <summary>
    /// Provides information on commands sent remotely to a logger.
    /// </summary>
    public class SendCommandsRemoteEventArgs : LoggerEventArgs
    {
        /// <summary>
        /// The array of commands to send
        /// </summary>
        public string[] Commands { get; private set; }

        /// <summary>
        /// The type of comms method to use
        /// </summary>
        public CommunicationMethod CommsMethod { get; private set; }

        /// <summary>
        /// The description of the task
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// Whether sending the commands succeeded
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// The list of commands that failed
        /// </summary>
        public List<int> FailedCommands { get; private set; }

        /// <summary>
        /// The FTP address used if the comms method is FTP.
        /// </summary>
        public Uri FTPAddress { get; set; }

        /// <summary>
        /// The credentials used for the FTP address.
        /// </summary>
        public System.Net.NetworkCredential FTPCredentials { get; set; }

        public SendCommandsRemoteEventArgs(DeltaLogger logger, string[] commands, CommunicationMethod commsMethod, string description)
            : base(logger)
        {
            Success = false;
            Commands = commands;
            Description = description;
            // Starts empty, so handlers can add to it without a null check.
            FailedCommands = new List<int>();

            // The zero value of CommunicationMethod is rejected. Callers must choose a concrete
            // method before sending remote commands.
            if (commsMethod == default(CommunicationMethod))
            {
                throw new Exception("Auto not a valid communication method for remote commands");
            }
            CommsMethod = commsMethod;
        }
    }
}
