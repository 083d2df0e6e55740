  /*
   * Finds data loggers over USB, verifies each one, and keeps them in one shared cache whose
   * events the manager passes on as its own. Start loads the MWinUSB assembly and gets a device
   * observer filtered by ProductID and VendorID. Each device, whether already present or connected
   * later, goes through NewLoggerFromUSB, which verifies it on its own thread and then either
   * merges it into a cached logger with the same serial or caches it as new. All reads and writes
   * of the cache list take loggerPadlock, and readers get array snapshots. A timer started in the
   * constructor prunes stale disconnected loggers every 600 ms, even before Start is called.
   */
  using CommonData;
  using CommonData.Auditing;
  using Valmebex.Communications.USB;
  using Valmebex.Logger.DeltaSeries;
  using Valmebex.Logger.DeltaSeries.Commands;
  using Valmebex.Logger.DeltaSeries.Fields;
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Linq;
  using System.Reflection;
  using System.Threading;

namespace Valmebex.Logger.DeltaSeries
{
    /// <summary>
    /// Acts as the single point where many DeltaLogger instances are tracked and where their
    /// individual events are passed on as manager-level events.
    /// </summary>
    public class DeltaManager : INotifyPropertyChanged
    {
        #region Fields
        public event LoggerConnectedDelegate LocalLoggerDetected;
        public event LoggerStateChangedDelegate LocalLoggerDisconnected;
        public event EventReportDelegate FailedToPopulateLogger;
        public event EventHandler<LoggerMessageEventArgs> LoggerMessage;
        public event EventHandler<ConfigEventArgs> SaveConfig;
        public event SignalStrengthResultsReceivedDelegate SignalStrengthResultsReceived;
        public event LoggedDataRecievedDelegate LoggedDataRecieved;
        public event RemoteCommandQueryDelegate QueryRemoteMessaging;
        public event SendCommandsDelegate SendRemoteRequest;
        public event EventReportDelegate LoggerErrorsOccurred;
        public event EventHandler<CheckConflictsEventArgs> CheckLoggerConflicts;
        public event EventHandler<ProgramCompletedEventArgs> LoggerProgramCompleted;
        public event TaskCompleteDelegate LoggerReadbackCompleted;
        public event EventHandler<AbortSignalTestEventArgs> AbortCurrentTest;

        /// <summary>
        /// Guards m_Loggers, which the verification threads, the timer thread and callers all touch
        /// at once.
        /// </summary>
        private object loggerPadlock = new object();
        private List<DeltaLogger> m_Loggers = new List<DeltaLogger>();
        private USBDeviceObserver m_DeviceObserver;
        /// <summary>
        /// Kept in a field so the timer is not garbage collected while the manager is alive.
        /// </summary>
        private Timer m_CacheTimer;
        private DeltaProperties m_Properties;

        #endregion

        public bool ReadEntireConfig { get; set; }
        public DeltaProperties Properties
        {
            get { return this.m_Properties; }
        }
        public USBDeviceObserver DeviceObserver
        {
            get { return this.m_DeviceObserver; }
        }
        public bool IsDeveloperMode { get; set; }
        public bool ApplicationShutDown { get; private set; }

        /// <summary>
        /// Together with ProductID these are public static fields, so a change made before Start
        /// alters which USB devices the observer reports.
        /// </summary>
        public static string VendorID = "16C0";
        public static string ProductID = "0431";

        public DeltaManager(DeltaProperties properties, bool isDevMode, bool blnReadEntireConfig)
        {
            this.IsDeveloperMode = isDevMode;
            this.m_Properties = properties;
            this.ReadEntireConfig = blnReadEntireConfig;
            // Due time and period are both 600 ms, so CleanupLoggers runs on a thread-pool thread
            // from construction onwards, independently of Start and Stop.
            this.m_CacheTimer = new Timer(new TimerCallback(Timer_Callback), null, 600, 600);
        }
        /// <summary>
        /// Defaults ReadEntireConfig to true, so a connected logger downloads its full config
        /// unless a LocalLoggerDetected subscriber clears PopulateConfig.
        /// </summary>
        public DeltaManager(DeltaProperties properties, bool isDevMode)
            :this(properties, isDevMode, true)
        {
        }

        #region Comms Stuff

        /// <summary>
        /// Init a connected DeltaLogger and populate the config.
        /// </summary>
        /// <param name="changedDevice"></param>
        /// <param name="isNewLogger"></param>
        private void NewLoggerFromUSB(USBDevice changedDevice, bool isNewLogger)
        {
            // The work runs on a dedicated thread per device, so Start and the observer callback
            // return at once and several devices can verify at the same time.
            ThreadStart processor = delegate
            {
                USBEvents.NotifyCommsEventOccured(changedDevice, "Attempting to verify device ", MessageType.Confirmation);

                DeltaLogger tempLogger = new DeltaLogger(changedDevice);
                var errors = new List<EventReport>();
                bool populateConfig = this.ReadEntireConfig;
                bool abortTest = false;
                bool verified = false;

                // A successful LoggerInformation exchange is what counts as verification. On
                // failure the only recovery tried is for a signal test already running on the
                // device.
                if (!tempLogger.SendCommand(tempLogger.Config.LoggerInformation, errors))
                {
                    foreach (var report in errors)
                    {
                        var errorReport = report as LoggerErrorReport;
                        // Only the first report with the SignalTestInProgress error code is acted
                        // on, and the loop stops there whether or not anyone handled
                        // AbortCurrentTest.
                        if (null != errorReport && errorReport.ErrorCommand.ErrorType.Value == ErrorCode.SignalTestInProgress)
                        {
                            if (null != this.AbortCurrentTest)
                            {
                                var abortArgs = new AbortSignalTestEventArgs(changedDevice.WinUSBDevice.Path);
                                this.AbortCurrentTest(this, abortArgs);
                                // abortTest stays false when no handler is attached or when the
                                // handler leaves Cancel unset, and in that case the device goes
                                // down the failed path.
                                abortTest = abortArgs.Cancel;
                            }
                            break;
                        }
                    }
                    if (abortTest)
                    {
                        errors.Clear();
                        // Errors are cleared first so the retry reports only its own failures. The
                        // retry happens only if the abort command itself succeeds.
                        if (tempLogger.SendAbort())
                        {
                            verified = tempLogger.SendCommand(tempLogger.Config.LoggerInformation, errors);
                        }
                    }
                }
                else
                {
                    verified = true;
                }

                if (verified)
                {
                    USBEvents.NotifyCommsEventOccured(tempLogger.CommsDevice, "Device verified ", MessageType.Confirmation);
                    // Sends a delete command for the file APP.HEX to every verified device. The
                    // return value of SendCommand is not checked, so a failed delete does not stop
                    // the connection.
                    var removeApp = new FileDelete("#", "d");
                    removeApp.FilePath.Value = "APP.HEX";
                    tempLogger.SendCommand(removeApp);

                    // The serial is read from the LoggerInformation just returned by the device
                    // and compared with the Config.SerialNumber of each cached logger.
                    var cachedLogger = FindCachedLogger(tempLogger.Config.LoggerInformation.SerialNumber.Value);
                    if (null != cachedLogger)
                    {
                        // The cached logger takes over the live device and the temporary logger
                        // drops its reference, so only one logger object owns the connection.
                        // LoggerInformation is then re-queried on the cached logger.
                        cachedLogger.CommsDevice = tempLogger.CommsDevice;
                        tempLogger.CommsDevice = null;
                        USBEvents.NotifyCommsEventOccured(cachedLogger.CommsDevice, "Logger Reconnected!", MessageType.Confirmation);
                        tempLogger = cachedLogger;
                        tempLogger.SendCommand(tempLogger.Config.LoggerInformation, errors);
                    }

                    // For a reconnected logger this is a no-op because it is already in the list,
                    // so its event handlers are not attached a second time.
                    AddLoggerToCache(tempLogger);
                    // Subscribers see PopulateConfig preset to ReadEntireConfig and may change it,
                    // and the returned value decides whether the full config download runs on this
                    // thread.
                    populateConfig = this.OnLoggerConnected(tempLogger, isNewLogger);
                    if (populateConfig)
                    {
                        tempLogger.DownloadConfigFromLogger();
                    }
                }
                else
                {
                    USBEvents.NotifyCommsEventOccured(tempLogger.CommsDevice, "Logger verification (#LI) failed from device ", MessageType.Confirmation);
                    // A device that fails verification is disconnected and never enters the cache.
                    changedDevice.DisconnectDevice();
                }
            };

            new Thread(processor)
            {
                Name = string.Format("Delta Manager : New Logger from USB Thread for logger {0}", changedDevice.WinUSBDevice)
            }.Start();
        }
        private void OnLoggerDisconnected(DeltaLogger removedLogger)
        {
            if (LocalLoggerDisconnected != null)
                LocalLoggerDisconnected(this, new ConnectionChangedEventArgs(removedLogger));
            if (null != removedLogger.CommsDevice)
            {
                USBEvents.NotifyCommsEventOccured(removedLogger.CommsDevice, "Disconnection finalised for logger", MessageType.Confirmation);
            }
        }
        /// <summary>
        /// Returns the subscriber's final PopulateConfig choice, or ReadEntireConfig unchanged when
        /// nobody subscribes.
        /// </summary>
        private bool OnLoggerConnected(DeltaLogger connectedLogger, bool isLoggerNew)
        {
            var e = new LoggerConnectedEventArgs(connectedLogger, isLoggerNew);
            e.PopulateConfig = this.ReadEntireConfig;
            if (LocalLoggerDetected != null)
            {
                LocalLoggerDetected(this, e);
            }
            USBEvents.NotifyCommsEventOccured(connectedLogger.CommsDevice, "Connection finalised for logger", MessageType.Confirmation);
            return e.PopulateConfig;
        }
        /// <summary>
        /// Every handler attached here must have a matching removal in RemoveLoggerEventHandlers,
        /// or a logger dropped from the cache would keep raising events through the manager.
        /// </summary>
        private void AttachLoggerEventHandlers(DeltaLogger logger)
        {
            logger.SaveConfigRequest += logger_SaveConfig;
            logger.LoggedDataRecieved += logger_LoggedDataRecieved;
            logger.TrySendRemoteCommands += logger_TrySendRemoteCommands;
            logger.Disconnected += logger_Disconnected;
            logger.ErrorsOccured += logger_ErrorsOccured;
            logger.ProgramCompleted += logger_ProgramCompleted;
            logger.ReadbackCompleted += logger_ReadbackCompleted;
            logger.LoggerMessage += logger_LoggerMessage;
            logger.SignalStrengthResultsReceived += logger_SignalStrengthResultsReceived;
        }
        private void RemoveLoggerEventHandlers(DeltaLogger logger)
        {
            logger.SaveConfigRequest -= logger_SaveConfig;
            logger.LoggedDataRecieved -= logger_LoggedDataRecieved;
            logger.TrySendRemoteCommands -= logger_TrySendRemoteCommands;
            logger.Disconnected -= logger_Disconnected;
            logger.ErrorsOccured -= logger_ErrorsOccured;
            logger.ProgramCompleted -= logger_ProgramCompleted;
            logger.ReadbackCompleted -= logger_ReadbackCompleted;
            logger.LoggerMessage -= logger_LoggerMessage;
            logger.SignalStrengthResultsReceived -= logger_SignalStrengthResultsReceived;
        }

        public DeltaManagerStartResult Start()
        {
            try
            {
                // Loading MWinUSB up front turns a missing USB library into a WinUSBFailure result
                // instead of an exception during device observation.
                System.Reflection.Assembly.Load("MWinUSB");
            }
            catch (Exception)
            {
                return DeltaManagerStartResult.WinUSBFailure;
            }

            // In design mode no observer is created and Success is still returned, so
            // DeviceObserver stays null.
            if (!Extensions.IsDesignTime())
            {
                this.m_DeviceObserver = USBDeviceObserver.GetObserver(USBDeviceObserver.DEFAULT_DEVICE_GUID, ProductID, VendorID);

                // Devices already attached when Start runs are handed over with isNewLogger false,
                // before the ConnectionChanged handler is attached and the observer is started.
                foreach (var dev in this.m_DeviceObserver.ConnectedDevices)
                {
                    NewLoggerFromUSB(dev, false);
                }

                this.m_DeviceObserver.ConnectionChanged += this.m_DeviceObserver_ConnectionChanged;
                this.m_DeviceObserver.Start();
            }
            return DeltaManagerStartResult.Success;
        }

        public void Stop()
        {
            if (this.m_DeviceObserver != null)
            {
                // The observer is shared by the process, so a later Start must not find this
                // handler still attached.
                this.m_DeviceObserver.ConnectionChanged -= this.m_DeviceObserver_ConnectionChanged;
                this.m_DeviceObserver.Stop(true);
            }

            // Cancellation is set only on the loggers CachedLoggers returns, those with no device
            // or a disconnected one.
            foreach (var logger in this.CachedLoggers)
            {
                logger.Process.IsCancelled = true;
            }
        }

        /// <summary>
        /// Returns the first logger whose config serial matches, or null when none does. It
        /// searches a snapshot of the cache, taken under the lock.
        /// </summary>
        public DeltaLogger FindCachedLogger(string a_strSerialNumber)
        {
            DeltaLogger match = null;
            foreach (DeltaLogger dl in this.Loggers)
            {
                // String equality here is ordinal and case-sensitive.
                if (dl.Config.SerialNumber == a_strSerialNumber)
                {
                    match = dl;
                    break;
                }
            }
            return match;
        }

        /// <summary>
        /// Builds an offline logger from user-entered arguments rather than from a device, marks
        /// its config as populated and caches it, so FindCachedLogger can later match it by serial
        /// when a device reports that serial.
        /// </summary>
        public DeltaLogger CreateNewLogger(NewLoggerArguments args)
        {
            var logger = new DeltaLogger();

            logger.Config.SiteName = args.SiteName;
            logger.Config.SerialNumber = args.SerialNumber;
            logger.Config.PhoneNumber = args.PhoneNumber;
            logger.Config.LoggerInformation.HasModem.Value = args.LoggerType.HasModem;

            var analogChannels = new List<FieldAnalogChannelDescriptor>();
            foreach (var analogCapability in args.LoggerType.AnalogueChannels)
            {
                var analog = new FieldAnalogChannelDescriptor();
                analog.Value = analogCapability;
                analogChannels.Add(analog);
            }

            logger.Config.LoggerInformation.AnalogueChannels.Channels.Clear();
            logger.Config.LoggerInformation.AnalogueChannels.Channels.AddRange(analogChannels);
            // Convert.ToSByte throws OverflowException when the digital channel count falls
            // outside the sbyte range of -128 to 127.
            logger.Config.LoggerInformation.DigitalChannels.Value = Convert.ToSByte(args.LoggerType.DigitalChannelCount);

            logger.ConfigPopulated = true;

            // The channel layout I/O code defaults to "N" and becomes "S" only when the logger
            // type name matches the one literal shown here exactly.
            var io = "N";
            if (args.LoggerType.Name == "XiLog+ 2W")
                io = "S";
            logger.Config.ChangeChannelLayout(args.LoggerType.DigitalChannelCount, analogChannels, io);

            logger.Config.UpdateControlOutputs(logger.Config.LoggerInformation.ControlOutputCount.Value);
            logger.BuildLogIntervals();
            AddLoggerToCache(logger);
            return logger;
        }

        /// <summary>
        /// Wraps an existing saved config in a new logger and caches it. No device is attached, so
        /// it counts as cached, not attached.
        /// </summary>
        public DeltaLogger CreateNewLogger(DeltaConfig config)
        {
            var logger = new DeltaLogger();

            logger.PopulateFromExistingConfig(config);
            AddLoggerToCache(logger);
            return logger;
        }

        /// <summary>
        /// Returns null when no CheckLoggerConflicts handler is attached, so callers must handle a
        /// null response.
        /// </summary>
        public DeltaSaveResponseArgs CheckForLoggerConflicts(NewLoggerArguments args)
        {
            var e = new CheckConflictsEventArgs(args);
            if (null != this.CheckLoggerConflicts)
            {
                CheckLoggerConflicts(this, e);
                return e.Response;
            }

            return null;
        }

        public void NotifyPropertyChanged(string propertyName)
        {
            if (null != this.PropertyChanged)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Event Handling

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The Disconnected case only logs. The actual teardown arrives through each logger's own
        /// Disconnected event, handled by logger_Disconnected.
        /// </summary>
        private void m_DeviceObserver_ConnectionChanged(object sender, DeviceConnectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case ConnectionAction.Connected:
                    USBEvents.NotifyCommsEventOccured(e.Device, "Device Connected", MessageType.Confirmation);
                    NewLoggerFromUSB(e.Device, e.IsNewDevice);
                    break;
                case ConnectionAction.Disconnected:
                    USBEvents.NotifyCommsEventOccured(e.Device, "Device Disconnected", MessageType.Confirmation);
                    break;
            }
        }

        /// <summary>
        /// The query step applies only to GSM. For example, a GSM request whose query handler sets
        /// Cancel ends with Success false, while a non-GSM request is sent whenever
        /// SendRemoteRequest has a handler.
        /// </summary>
        private void logger_TrySendRemoteCommands(object sender, SendCommandsRemoteEventArgs e)
        {
            var canSend = true;
            if (null != this.QueryRemoteMessaging && e.CommsMethod == CommunicationMethod.GSM)
            {
                var queryArgs = new RemoteQueryEventArgs(e.Logger, e.Commands, e.Description, e.CommsMethod);
                this.QueryRemoteMessaging(this, queryArgs);
                canSend = !queryArgs.Cancel;
            }

            if (null != this.SendRemoteRequest)
            {
                if (canSend)
                {
                    this.SendRemoteRequest(this, e);
                    return;
                }
            }
            // Reached when sending is refused or when no SendRemoteRequest handler exists.
            e.Success = false;
        }
        private void logger_SignalStrengthResultsReceived(object sender, SignalStrengthResultsEventArgs e)
        {
            if (null != this.SignalStrengthResultsReceived)
            {
                SignalStrengthResultsReceived(this, e);
            }
        }
        private void logger_LoggedDataRecieved(object sender, LoggedDataReceivedEventArgs e)
        {
            if (null != this.LoggedDataRecieved)
            {
                this.LoggedDataRecieved(this, e);
            }
        }
        /// <summary>
        /// With SaveAsFresh the config passed on is a clone renamed to e.Name with its serial
        /// cleared, so those changes are made on the clone rather than on the logger's Config
        /// object.
        /// </summary>
        private void logger_SaveConfig(object sender, LoggerSaveEventArgs e)
        {
            var config = e.Logger.Config;
            if (e.SaveAsFresh)
            {
                config = (DeltaConfig)config.Clone();
                config.SiteName = e.Name;
                config.SerialNumber = string.Empty;
            }
            if (this.SaveConfig != null)
            {
                this.SaveConfig(this, new ConfigEventArgs(config));
            }
        }
        private void logger_Disconnected(ConnectionChangedEventArgs e)
        {
            OnLoggerDisconnected(e.ChangedLogger);
        }
        private void logger_ErrorsOccured(object sender, ErrorEventArgs e)
        {
            if (LoggerErrorsOccurred != null)
            {
                this.LoggerErrorsOccurred(this, e);
            }
        }
        private void logger_ReadbackCompleted(object sender, TaskCompleteEventArgs e)
        {
            if (this.LoggerReadbackCompleted != null)
            {
                this.LoggerReadbackCompleted(this, e);
            }
        }
        private void logger_ProgramCompleted(object sender, ProgramCompletedEventArgs e)
        {
            if (null != this.LoggerProgramCompleted)
            {
                this.LoggerProgramCompleted(this, e);
            }
        }
        private void logger_LoggerMessage(object sender, LoggerMessageEventArgs e)
        {
            if (this.LoggerMessage != null)
            {
                this.LoggerMessage(this, e);
            }
        }

        #endregion Event Handling

        #region Cache Handling

        /// <summary>
        /// Returns a copy taken under the lock, so callers can iterate it while other threads add
        /// or remove loggers.
        /// </summary>
        public DeltaLogger[] Loggers
        {
            get
            {
                DeltaLogger[] values;
                lock (this.loggerPadlock)
                {
                    values = this.m_Loggers.ToArray();
                }
                return values;
            }
        }
        /// <summary>
        /// Counts a logger as attached by its own IsConnected flag, while CachedLoggers tests the
        /// comms device. A logger can therefore appear in both or in neither.
        /// </summary>
        public DeltaLogger[] AttachedLoggers
        {
            get
            {
                DeltaLogger[] loggers;
                lock (loggerPadlock)
                {
                    loggers = (from logger in this.m_Loggers
                               where logger.IsConnected
                               select logger).ToArray();
                }
                return loggers;
            }
        }
        public DeltaLogger[] CachedLoggers
        {
            get
            {
                DeltaLogger[] loggers;
                lock (loggerPadlock)
                {
                    loggers = (from logger in this.m_Loggers
                               where logger.CommsDevice == null || logger.CommsDevice.IsConnected == false
                               select logger).ToArray();
                }
                return loggers;
            }
        }

        /// <summary>
        /// A logger is removed only when it is in CachedLoggers, is not KeepAlive, reports not
        /// connected and was created more than 15 minutes ago. For example, one created 16 minutes
        /// ago and unplugged is dropped on the next 600 ms tick.
        /// </summary>
        private void CleanupLoggers()
        {
            foreach (var logger in this.CachedLoggers)
            {
                if (!logger.KeepAlive && !logger.IsConnected)
                {
                    if (DateTime.Now.Subtract(logger.CreationTime).TotalMinutes > 15)
                        RemoveLoggerFromCache(logger);
                }
            }
        }

        /// <summary>
        /// The Contains check makes repeated adds harmless and keeps handler attachment to once per
        /// logger. The change notification is raised outside the lock and only when the logger has
        /// a connected device.
        /// </summary>
        public void AddLoggerToCache(DeltaLogger logger)
        {
            lock (this.loggerPadlock)
            {
                if (!this.m_Loggers.Contains(logger))
                {
                    AttachLoggerEventHandlers(logger);
                    this.m_Loggers.Add(logger);
                }
            }
            if ((logger.CommsDevice != null) && logger.CommsDevice.IsConnected)
                this.NotifyPropertyChanged("AttachedLoggers");
        }
        /// <summary>
        /// Handlers are detached under the same lock as the removal, so no other thread can re-add
        /// the logger in between.
        /// </summary>
        public void RemoveLoggerFromCache(DeltaLogger logger)
        {
            lock (this.loggerPadlock)
            {
                RemoveLoggerEventHandlers(logger);
                this.m_Loggers.Remove(logger);
            }
        }
        #endregion
        #region Timers
        private void Timer_Callback(Object state)
        {
            CleanupLoggers();
        }
        #endregion
    }
}
