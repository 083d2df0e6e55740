using System;
using System.Collections.Generic;
using System.Linq;
using Valmebex.Communications.USB;
using Valmebex.Logger.DeltaSeries.Commands;

namespace Valmebex.Logger.DeltaSeries
{
    /// <summary>
    /// Raised when a logger loses its device; the arguments name the logger.
    /// </summary>
    public delegate void LoggerDisconnectedDelegate(ConnectionChangedEventArgs e);

    /// <summary>
    /// One Delta logger: its configuration and, while plugged in, its USB device. Commands go over the device
    /// through DeltaBaseDevice; a logger with no device is reached through the host's remote channel when a
    /// communication method is given.
    /// </summary>
    public class DeltaLogger : DeltaBaseDevice
    {
        #region Events
        public event EventHandler<LoggerSaveEventArgs> SaveConfigRequest;
        public event LoggedDataRecievedDelegate LoggedDataRecieved;
        public event SendCommandsDelegate TrySendRemoteCommands;
        public event LoggerDisconnectedDelegate Disconnected;
        public event EventReportDelegate ErrorsOccured;
        public event EventHandler<ProgramCompletedEventArgs> ProgramCompleted;
        public event TaskCompleteDelegate ReadbackCompleted;
        public event EventHandler<LoggerMessageEventArgs> LoggerMessage;
        public event SignalStrengthResultsReceivedDelegate SignalStrengthResultsReceived;
        #endregion

        #region Constructors
        /// <summary>
        /// A logger with no device, such as a new setup or one loaded from a site file.
        /// </summary>
        public DeltaLogger()
            : this(null)
        {
        }

        public DeltaLogger(USBDevice device)
            : base(null)
        {
            this.Config = new DeltaConfig();
            this.Process = new LoggerProcess();
            this.CreationTime = DateTime.Now;
            this.CommsDevice = device;
        }
        #endregion

        #region Properties
        public DeltaConfig Config { get; private set; }

        /// <summary>
        /// The device the logger is plugged in through, or null.
        /// </summary>
        public USBDevice CommsDevice
        {
            get { return this.Device; }
            set
            {
                if (this.Device != null)
                    this.Device.Disconnected -= CommsDevice_Disconnected;
                UpdateDevice(value);
                if (value != null)
                    value.Disconnected += CommsDevice_Disconnected;
            }
        }

        public bool IsConnected
        {
            get { return this.CommsDevice != null && this.CommsDevice.IsConnected; }
        }

        /// <summary>
        /// Keeps the logger in the manager's cache when it has been disconnected for long.
        /// </summary>
        public bool KeepAlive { get; set; }

        public DateTime CreationTime { get; private set; }

        /// <summary>
        /// True once the configuration was built, read from the logger or taken from a site file.
        /// </summary>
        public bool ConfigPopulated { get; set; }

        public LoggerProcess Process { get; private set; }
        #endregion

        #region Commands
        /// <summary>
        /// Sends one command and waits for its reply, adding any error to errors. A read-only command is sent as a
        /// read request (GetFormat) unless a format is given, any other as a write (StandardOutput). With no device
        /// the command goes to TrySendRemoteCommands when commsMethod names a remote method, with key as its
        /// description; the reply then arrives later through ProcessIncomingCommand.
        /// </summary>
        public bool SendCommand(DeltaCommand command, List<EventReport> errors, string key = null, CommandFormat? format = null, CommunicationMethod commsMethod = CommunicationMethod.Auto)
        {
            var sendFormat = format ?? (command.IsReadOnly ? CommandFormat.GetFormat : CommandFormat.StandardOutput);
            if (this.IsConnected)
            {
                var result = base.SendCommand(command, sendFormat);
                if (result.Result != null && !(result.Result is ValidCommandReport))
                {
                    errors.Add(result.Result);
                    return false;
                }
                if (!result.Success)
                    errors.Add(new DisconnectErrorReport(this, command));
                return result.Success;
            }

            if (commsMethod != CommunicationMethod.Auto)
            {
                var e = new SendCommandsRemoteEventArgs(this, new string[] { command.ToString(sendFormat) }, commsMethod, key);
                if (this.TrySendRemoteCommands != null)
                    this.TrySendRemoteCommands(this, e);
                return e.Success;
            }

            errors.Add(new DisconnectErrorReport(this, command));
            return false;
        }

        /// <summary>
        /// Stops the signal test the logger is running, so that it answers commands again.
        /// </summary>
        public bool SendAbort()
        {
            return SendCommand(new Abort("#", "d"), new List<EventReport>());
        }

        /// <summary>
        /// Reads the whole configuration from the logger into Config: first the logger information, which sets the
        /// channel layout, then every other command. Stops early when Process is cancelled; the errors are reported
        /// through ErrorsOccured, and ReadbackCompleted tells whether the configuration was read whole.
        /// </summary>
        public void DownloadConfigFromLogger()
        {
            var errors = new List<EventReport>();
            var success = false;
            this.Process.IsCancelled = false;

            if (SendCommand(this.Config.LoggerInformation, errors, null, CommandFormat.GetFormat))
            {
                this.Config.RefreshChannelLayout();
                this.Config.UpdateControlOutputs(this.Config.LoggerInformation.ControlOutputCount.Value);

                foreach (var command in this.Config.GetAllCommands().ToList())
                {
                    if (this.Process.IsCancelled)
                        break;
                    if (command == this.Config.LoggerInformation)
                        continue;
                    // A file command's reply carries the file's lines.
                    SendCommand(command, errors, null, command is FileBase ? CommandFormat.FileContent : CommandFormat.GetFormat);
                }

                // The values read are the logger's own, so none counts as a change to send.
                this.Config.AcceptAllChanges();
                this.Config.ConfigFromLogger = true;
                this.ConfigPopulated = success = !this.Process.IsCancelled;
                BuildLogIntervals();
            }
            ReportErrors(errors);
            if (this.ReadbackCompleted != null)
                this.ReadbackCompleted(this, new TaskCompleteEventArgs(this, success, errors));
        }

        /// <summary>
        /// Takes the given configuration as this logger's.
        /// </summary>
        public void PopulateFromExistingConfig(DeltaConfig config)
        {
            this.Config = config;
            this.ConfigPopulated = true;
        }

        /// <summary>
        /// Builds each channel's logging functions, with their log intervals and units, from the channel
        /// configuration.
        /// </summary>
        public void BuildLogIntervals()
        {
            foreach (var channelConfig in ((DalleRex.CommonData.LoggerConfig)this.Config).Channels.OfType<DeltaChannelConfig>())
                channelConfig.BuildLoggingFunctions();
        }

        /// <summary>
        /// Parses a reply that came without a request, such as one received by SMS, into the matching
        /// configuration command.
        /// </summary>
        public bool ProcessIncomingCommand(string command)
        {
            return ProcessIncomingCommand(command, false);
        }

        /// <summary>
        /// Finds the configuration command the reply answers. With verification the reply only checks that the
        /// logger holds the command's values; otherwise the values are taken into the command. The results of a
        /// signal strength test are raised through SignalStrengthResultsReceived. False when no command matches,
        /// the values differ or the reply doesn't parse.
        /// </summary>
        public bool ProcessIncomingCommand(string command, bool verification)
        {
            var text = command.Trim();
            var results = new SignalStrengthResults("#", "d");
            if (!verification && results.VerifyResponse(text))
            {
                if (!results.Parse(text))
                    return false;
                if (this.SignalStrengthResultsReceived != null)
                    this.SignalStrengthResultsReceived(this, new SignalStrengthResultsEventArgs(this, results));
                return true;
            }

            var match = this.Config.GetAllCommands().FirstOrDefault(c => c.VerifyResponse(text));
            if (match == null)
                return false;

            if (verification)
                return string.Equals(match.ToString(), text, StringComparison.OrdinalIgnoreCase);

            CommandFormatErrorReport error;
            var parsed = match.Parse(text, out error);
            if (error != null && !(error is ValidCommandReport))
            {
                ReportErrors(new List<EventReport> { error });
                return false;
            }
            if (parsed)
                match.AcceptChanges();
            return parsed;
        }

        /// <summary>
        /// Raises ErrorsOccured when there are errors.
        /// </summary>
        public void ReportErrors(List<EventReport> errors)
        {
            if (errors.Count > 0 && this.ErrorsOccured != null)
                this.ErrorsOccured(this, new ErrorEventArgs(this, errors));
        }
        #endregion

        #region Event Handling
        private void CommsDevice_Disconnected(object sender, EventArgs e)
        {
            if (this.Disconnected != null)
                this.Disconnected(new ConnectionChangedEventArgs(this));
        }
        #endregion
    }
}
