/*
 * Event argument types that carry the logger an event came from. The abstract base keeps that
 * logger read-only, and the logged-data variant adds the log data file and the control output data
 * received with it.
 */
using System;

namespace Valmebex.Logger.DeltaSeries
{
    using DeltaSeries.Commands;

    public abstract class LoggerEventArgs : EventArgs
    {
        public DeltaLogger Logger
        {
            get;
            private set;
        }

        public LoggerEventArgs(DeltaLogger logger)
        {
            Logger = logger;
        }
    }

    public class LoggedDataReceivedEventArgs : LoggerEventArgs
    {
        public ReadLogDataFile DataFile
        {
            get;
            private set;
        }

        public ControlOutputDataFile ControlOutputData
        {
            get;
            private set;
        }


        public LoggedDataReceivedEventArgs(DeltaLogger logger, ReadLogDataFile datafile, ControlOutputDataFile controlOutputData)
            : base(logger)
        {
            DataFile = datafile;
            ControlOutputData = controlOutputData;

        }
    }
}
