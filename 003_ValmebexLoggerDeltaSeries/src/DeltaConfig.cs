/*
 * Models a delta-series logger's configuration as sixteen fixed command objects in
 * m_BasicCommands, plus a channel layout kept in the base class's Channels ArrayList as
 * DeltaChannelConfig wrappers. Typed properties read the commands by fixed position, and Channels
 * rebuilds a filtered array from base.Channels on every read, leaving out shadow ACDC channels.
 * ChangeChannelLayout resizes the digital and analogue lists, rewraps them in base.Channels and
 * rehooks field events, so that CheckMessageCompressionAbility keeps CanSMSMessagesCompress and
 * SMSCompressionEnabled in step with the first digital and first analogue channel. GetAllCommands
 * collects basic, control-output and channel commands, filtered by software version, for
 * accepting, rejecting, copying and version tagging. XML load and save map command fields to
 * attributes, and AssembleCustomLoggerInfo turns them into label/value report rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using DalleRex;
using DalleRex.CommonData;
using Valmebex.Logger.DeltaSeries.Commands;
using Valmebex.Logger.DeltaSeries.Fields;
using Valmebex.Utilities;


using Valmebex.UILibrary;
namespace Valmebex.Logger.DeltaSeries
{
	/// <summary>
	/// This class simulates a delta series logger's memory.
	/// </summary>
	public partial class DeltaConfig : LoggerConfig, INotifyPropertyChanged, ICloneable, ICommandProvider
	{
        #region events

        /// <summary>
        /// The count-based ChangeChannelLayout raises this after the new channel arrays are worked
        /// out but before base.Channels is rewritten, so inside a handler Channels still lists the
        /// old layout. The list-based overload does not raise it.
        /// </summary>
        public event ChannelLayoutChangedDelegate ChannelLayoutChanged;

        #endregion

        #region properties

		/// <summary>
		/// UpdateControlOutputs resizes this list. GetAllCommands includes its commands, and the
		/// XML save and load store them as OutputGroup elements keyed by each output's Index.
		/// </summary>
		public List<ControlOutputConfig> ControlOutputs { get; set; }
		/// <summary>
		/// When set to true, the logger property change events will no longer spawn a logger recalculation event.
		/// </summary>
		public bool IgnoreFieldChanges
		{
			get
			{
				return m_IgnoreFieldChanges;
			}

			// Setting true only stops PossibleSMSCompressionStateChange from reacting to field
			// events; the compression state is left as it is until the flag is cleared again.
			set
			{
				m_IgnoreFieldChanges = value;

				// Clearing the flag reruns the compression check at once, so field changes made
				// while it was set are taken into account.
				if (!value)
					ReassesConfigState();

				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("IgnoreFieldChanges"));
			}
		}
		/// <summary>
		/// When true the configuration this object represents was retrieved and maintained from an actual logger.
		/// </summary>
		public bool ConfigFromLogger
		{
			get
			{
				return m_ConfigFromLogger;
			}
			set
			{
				// AssembleCustomLoggerInfo reads the backing field and produces no report unless
				// it is true; the save writes it as the IsConfigFromLogger attribute.
				m_ConfigFromLogger = value;

				if (PropertyChanged != null)
					PropertyChanged(this, new PropertyChangedEventArgs("ConfigFromLogger"));
			}
		}

		public bool SMSCompressionEnabled
		{
			get
			{
				return m_SMSCompressionEnabled;
			}
			set
			{
			    m_SMSCompressionEnabled = value;
			    // The flag is written to the first digital and first analogue channel as a pair of
			    // message type codes: on gives PrimaryEventExtended with LoggerFunctionStatus, off
			    // gives PrimaryEvent with LoggerFunctionReading. CheckMessageCompressionAbility
			    // reads the same pair back to decide whether compression is on, so the two places
			    // must use the same codes. With no digital or no analogue channel only the flag
			    // changes. When this runs from inside the check, its guard is set, so field events
			    // raised here do not restart it.
			    if (value)
			    {
			        // Turn on
			        if (DigitalChannels.Length > 0 && AnalogueChannels.Length > 0)
			        {
			            DigitalChannels[0].DigitalCommand.SMSMessageType.Value = MessageTypeCode.PrimaryEventExtended;
			            AnalogueChannels[0].AnalogueCommand.SMSMessageType.Value = MessageTypeCode.LoggerFunctionStatus;
			        }

			    }
			    else
			    {
			        // Turn off
			        if (DigitalChannels.Length > 0 && AnalogueChannels.Length > 0)
			        {
			            DigitalChannels[0].DigitalCommand.SMSMessageType.Value = MessageTypeCode.PrimaryEvent;
			            AnalogueChannels[0].AnalogueCommand.SMSMessageType.Value = MessageTypeCode.LoggerFunctionReading;

			        }

			    }
			    if (PropertyChanged != null)
			        PropertyChanged(this, new PropertyChangedEventArgs("SMSCompressionEnabled"));
			}
		}

		public bool CanSMSMessagesCompress
		{
			get
			{
				return m_CanSMSMessagesCompress;
			}
			set
			{
			    // Losing the ability also switches compression off, which rewrites the message
			    // type pair to the uncompressed codes; setting true does not switch compression
			    // on.
			    m_CanSMSMessagesCompress = value;
			    if (!value)
			        SMSCompressionEnabled = false;

			    if (PropertyChanged != null)
			        PropertyChanged(this, new PropertyChangedEventArgs("CanSMSMessagesCompress"));
			}
		}


        public override string HardwareVersion
        {
            // The hardware version is the LoggerInformation SensorPICVersion field, and the
            // software version below is its ApplicationVersion field, which SupportedCommandsOnly
            // and UpdateControlOutputs parse as a Version.
            get { return LoggerInformation.SensorPICVersion.Value; }
            set { LoggerInformation.SensorPICVersion.Value = value; }
        }

        public override string SoftwareVersion
        {
            get { return LoggerInformation.ApplicationVersion.Value; }
            set { LoggerInformation.ApplicationVersion.Value = value; }
        }

        public override string SiteName
        {
            // Whitespace is trimmed on both read and write, so the name field never keeps leading
            // or trailing spaces set through this property.
            get { return Name.SiteName.Value.Trim(); }
            set { Name.SiteName.Value = value.Trim(); }
        }

        public override string PhoneNumber
        {
            get { return HostBlock.PhoneNumber.Value; }
            // The setter writes both the base value and the HostBlock field, while the getter
            // reads only HostBlock.
            set { base.PhoneNumber = value; HostBlock.PhoneNumber.Value = value; }
        }

        public override string SerialNumber
        {
            get { return LoggerInformation.SerialNumber.Value; }
            // Besides the base value, this writes the LoggerInformation field whose
            // PropertyChanged handler, hooked in the constructor, moves ConfigState between None
            // and ConfigFileLoaded.
            set { base.SerialNumber = value; LoggerInformation.SerialNumber.Value = value; }
        }

        public override string SiteID
        {
            get
            {
                return base.SiteID;
            }
            set
            {
                // The site ID lives in the base value and in the FTPFileDetails field; the getter
                // reads only the base value, and the XML load sets the FTPFileDetails field
                // directly from the SiteID attribute.
                base.SiteID = value;
                FTPFileDetails.SiteID.Value = value;
            }
        }

        public ConfigState ConfigState
        {
            get { return m_ConfigState; }
            // Set from SerialNumber_PropertyChanged and reset by CloneToFresh; each set raises a
            // ConfigState change notification.
            private set { m_ConfigState = value; NotifyPropertyChanged("ConfigState"); }
        }

        /// <summary>
        /// These accessors depend on the order of m_BasicCommands, so moving an entry in that
        /// initializer changes what each property returns. The "as" forms give null on a type
        /// mismatch, while the direct casts throw InvalidCastException.
        /// </summary>
        public TimeSync TimeSync { get { return m_BasicCommands[9] as TimeSync; } }
        public AnalogueBoostTime AnalogueBoostTime { get { return (AnalogueBoostTime)m_BasicCommands[12]; } }
        public GPRSSyncScript GPRSSyncDetails { get { return m_BasicCommands[10] as GPRSSyncScript; } }
        public PumpFlowRates PumpFlowRates { get { return (PumpFlowRates)m_BasicCommands[13]; } }
        public PumpRunningTime PumpRunningTime { get { return (PumpRunningTime)m_BasicCommands[14]; } }
        public LoggerInformation LoggerInformation { get { return m_BasicCommands[0] as LoggerInformation; } }
        public FTPConfigure FTPConfiguration { get { return m_BasicCommands[7] as FTPConfigure; } }
        public FTPFileDetails FTPFileDetails { get { return m_BasicCommands[11] as FTPFileDetails; } }
        public CommissioningMode CommisioningMode { get { return m_BasicCommands[8] as CommissioningMode; } }
        public Name Name { get { return m_BasicCommands[1] as Name; } }
        public SMSConfiguration SMSConfiguration { get { return m_BasicCommands[2] as SMSConfiguration; } }
        public ModemPowerSchedule ModemPowerSchedule { get { return m_BasicCommands[3] as ModemPowerSchedule; } }
        public LoggingControl LoggingControl { get { return m_BasicCommands[4] as LoggingControl; } }
        public HostBlock HostBlock { get { return m_BasicCommands[5] as HostBlock; } }
        public Extras AdditionalInformation { get { return m_BasicCommands[6] as Extras; } }
        public GPS GPS { get { return m_BasicCommands[15] as GPS; } }

        /// <summary>
        /// Rebuilt from Channels on every read, so it reflects the current base.Channels order and
        /// excludes shadow channels.
        /// </summary>
        public DigitalChannel[] DigitalChannels
        {
            get
            {
                return Channels.Where(chan => chan is DigitalChannel).Select(chan => chan as DigitalChannel).ToArray();
            }
        }

        public double[,] FlowTableList { get; set; }

        public Channel[] Channels
        {
            get
            {
                // Every read rebuilds the array from base.Channels. Only DeltaChannelConfig
                // entries with a non-null Channel are kept, and of those only non-shadow ACDC
                // channels and RS485 channels. For example, wrappers holding D1, D2, A1 and a
                // serial channel give those four; a wrapper whose Channel is null is skipped.
                var tmpFullChannelList = new List<Channel>();

                foreach (var deltaChan in base.Channels)
                {

                    if (deltaChan is DeltaChannelConfig &&
                        (deltaChan as DeltaChannelConfig).Channel != null)
                    {
                        if ((deltaChan as DeltaChannelConfig).Channel is ACDCChannel)  //Need to check for shadow channels, which should not be included.
                        {
                            var acdcChannelTemp = (ACDCChannel)(deltaChan as DeltaChannelConfig).Channel;
                            if (!acdcChannelTemp.IsShadowChannel)
                            {
                                tmpFullChannelList.Add((deltaChan as DeltaChannelConfig).Channel);
                            }

                        }
                        else if ((deltaChan as DeltaChannelConfig).Channel is RS485Channel)
                        {
                            tmpFullChannelList.Add((deltaChan as DeltaChannelConfig).Channel);
                        }

                    }
                }
                m_Channels = tmpFullChannelList.ToArray();
                return (m_Channels);
            }
        }

        public AnalogueChannel[] AnalogueChannels
        {
            get
            {

                return (Channels.Where(chan => chan is AnalogueChannel).Select(chan => chan as AnalogueChannel).ToArray());
            }
        }

        /// <summary>
        /// Both flags enumerate Channels again on each read; ChangeChannelLayout raises their
        /// change notifications after a rebuild.
        /// </summary>
        public bool HasDigitalChannels { get { return DigitalChannels.Length > 0; } }

        public bool HasAnalogueChannels { get { return AnalogueChannels.Length > 0; } }
        #endregion

        #region CTORS
		List<Channel> ChannelCache = new List<Channel>();
		private Channel[] m_Channels;
		/// <summary>
		/// Positions here are fixed: 0 LoggerInformation, 1 Name, 2 SMSConfiguration, 3
		/// ModemPowerSchedule, 4 LoggingControl, 5 HostBlock, 6 Extras, 7 FTPConfigure, 8
		/// CommissioningMode, 9 TimeSync, 10 GPRSSyncScript, 11 FTPFileDetails, 12
		/// AnalogueBoostTime, 13 PumpFlowRates, 14 PumpRunningTime, 15 GPS, matching the typed
		/// properties. GetAllCommands lists them first, so CopyFrom pairs them by these positions.
		/// </summary>
		private List<Valmebex.Logger.DeltaSeries.Commands.DeltaCommand> m_BasicCommands = new List<Valmebex.Logger.DeltaSeries.Commands.DeltaCommand>()
        {
            new LoggerInformation("#", "d"),
            new Name("#", "d"),
            new SMSConfiguration("#", "d"),
            new ModemPowerSchedule("#", "d"),
            new LoggingControl("#", "d"),
            new HostBlock("#", "d"),
            new Extras("#", "d"),
            new FTPConfigure("#", "d"),
            new CommissioningMode("#", "d"),
            new TimeSync("#", "d"),
            new GPRSSyncScript("#", "d"),
            new FTPFileDetails("#", "d"),
            new AnalogueBoostTime(),
            new PumpFlowRates(),
            new PumpRunningTime(),
            new GPS("#","d"),

        };
		private ConfigState m_ConfigState;
		/// <summary>
		/// Re-entry guard for CheckMessageCompressionAbility: the property setters it calls can
		/// raise field events that would otherwise start the check again.
		/// </summary>
		private bool m_IgnoreMessageCompressionChanges;
		private bool m_IgnoreFieldChanges;
		private bool m_ConfigFromLogger;
		private bool m_SMSCompressionEnabled;
		private bool m_CanSMSMessagesCompress;

		/// <summary>
		/// CTOR just handles the initialisation of the basic commands.
		/// </summary>
		public DeltaConfig()
		{
			ControlOutputs = new List<ControlOutputConfig>();
            IgnoreProperty("LoggerInformation");
            IgnoreProperty("SMSConfiguration");
            IgnoreProperty("Name");
            IgnoreProperty("ModemPowerSchedule");
            IgnoreProperty("LoggingControl");
            IgnoreProperty("TimeSync");

            // LoadXMLLoggerConfigSection only reads the delta-specific parts when the XML
            // element's name equals this family string.
            this.LoggerFamily = "DeltaSeries";
			// These hooks keep ConfigState following the serial number and the logger description
			// following the logger type for the life of this instance.
			LoggerInformation.SerialNumber.PropertyChanged += SerialNumber_PropertyChanged;
			LoggerInformation.LoggerType.ValueChanged += LoggerType_ValueChanged;
		}
        #endregion

        #region API

        /// <summary>
        /// It is here that we must coax out the data channels we need from the logger.
        /// 
        /// Since this could be either a 2x2 or a 4x4. We must build this up dynamically.
        /// This would also permit us to carter for the future if a 8x8 w/ acdc got added.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<DataChannelBase> GetDataChannels()
        {
            // Each channel contributes its own data channels in Channels order, so the result
            // grows with the layout instead of assuming fixed counts.
            return (Channels.SelectMany(p => p.GetDataChannels()));
        }

		/// <summary>
		/// Searches safely the supplied configuration for the channel with a matching index.
		/// </summary>
		/// <param name="channelIndex"></param>
		/// <returns></returns>
		public Channel FindChannel(ChannelIndex channelIndex)
		{
			// Digital channels match on either their SubChannelIndex or their Index; other
			// channels only on Index. The first match in Channels order wins, shadow channels are
			// never searched, and null means no match.
			var allChannelsArray = Channels.ToArray();
			foreach (var t in allChannelsArray)
			{
			    if (t is DigitalChannel && (t as DigitalChannel).SubChannelIndex.Equals(channelIndex))
			        return t;
			    if (t.Index.Equals(channelIndex))
			        return t;
			}
			return null;
		}

        public void AcceptAllChanges()
        {
            // Runs over GetAllCommands, so commands dropped there (shadow channel commands,
            // version-unsupported commands, and PRT or PFR commands when a serial channel exists)
            // are not accepted; RejectAllChanges below has the same coverage.
            foreach (var cmd in GetAllCommands())
                cmd.AcceptChanges();
        }

        public void RejectAllChanges()
        {
            foreach (var cmd in GetAllCommands())
                cmd.RejectChanges();
        }

		/// <summary>
		/// Only non-shadow ACDC channels are visited, because Channels leaves shadows out; each one
		/// that has a shadow copies itself to it.
		/// </summary>
		public void MirrorToAllShadowChannels()
		{
			foreach (var channel in Channels)
			{
                if (channel is ACDCChannel && (channel as ACDCChannel).HasShadowChannel)
                    ((ACDCChannel)channel).MirrorToShadowChannel();
			}
		}

        /// <summary>
        /// Clears the shadow link on every visible ACDC channel. Both ChangeChannelLayout overloads
        /// call this first, so the rebuilt layout starts with no parent-to-shadow links.
        /// </summary>
        private void RemoveAllShadowChannels()
        {
            foreach (var channel in Channels)
            {
                if (channel is ACDCChannel)
                    (channel as ACDCChannel).ShadowChannel = null;
            }
        }

        /// <summary>
        /// Public facilitator for all outside objects to make request to rearrangments channel layouts. i.e. core processes.
        /// </summary>
        internal void ChangeChannelLayout(int numberOfDigitalChannels, List<FieldAnalogChannelDescriptor> analogueChannels, string WiringOptions = "N")
        {
            // Unhooking first stops the old first channels' fields from triggering compression
            // checks while the layout is half rebuilt; the hooks are reattached to the new first
            // channels at the end.
            DettachMessageCompressionEvents();

            RemoveAllShadowChannels();

            // Existing channel objects are reused where counts allow, so their settings survive a
            // resize; only channels at the end are added or dropped.
            var allChannels = new List<Channel>(ChangeDigitalChannelLayout(numberOfDigitalChannels));

            // The combined list holds digitals before analogues, and base.Channels is filled in
            // that order, which is the order DigitalChannels and AnalogueChannels return.
            allChannels.AddRange(ChangeAnalogueChannelLayout(analogueChannels));

            if (ChannelLayoutChanged != null)
                ChannelLayoutChanged(this, new ChannelLayoutChangedEventArgs(this));

            ((ArrayList)base.Channels).Clear();
            foreach (var channel in allChannels)
                base.Channels.Add(new DeltaChannelConfig(this, channel));

            // Only "S" adds a serial channel: one RS485 channel with number 0 and type
            // SerialStation. The default "N" or any other value adds none, so RefreshChannelLayout
            // and the XML load, which pass no option, leave the layout without a serial channel.
            if (WiringOptions == "S")
            {
                var sChan = new RS485Channel(new ChannelIndex(0, ChannelType.SerialStation, SubChannel.Primary, false));
                base.Channels.Add(new DeltaChannelConfig(this, sChan));
            }

            // Notifications come after base.Channels is rewritten, so listeners that re-read these
            // properties see the new layout.
            NotifyPropertyChanged("AnalogueChannels");
            NotifyPropertyChanged("HasDigitalChannels");
            NotifyPropertyChanged("HasAnalogueChannels");
            NotifyPropertyChanged("DigitalChannels");
            NotifyPropertyChanged("Channels");


            AttachMessageCompressionEvents();
            // Runs after the new channels exist so that their commands, reached through
            // GetAllCommands, get the version information; the list-based overload does not do
            // this.
            ApplyChannelCommandVersionInfo();
        }

        public void RefreshChannelLayout()
        {
            // Rebuilds from the channel counts and analogue descriptors currently in
            // LoggerInformation, with no serial channel.
            ChangeChannelLayout(LoggerInformation.DigitalChannels.Value,
                                LoggerInformation.AnalogueChannels.Channels);
        }


        internal void ChangeChannelLayout(IEnumerable<DigitalChannel> digitalChannels, IEnumerable<AnalogueChannel> analogChannels, string WiringOptions = "N")
        {
            DettachMessageCompressionEvents();

            RemoveAllShadowChannels();

            ((ArrayList)base.Channels).Clear();
            foreach (var channel in digitalChannels)
            {
                // Each wrapper holds the Clone() result of the supplied channel rather than the
                // channel itself; if Clone returns another type, the "as" cast gives null and
                // Channels skips that wrapper.
                var deltaChannelConfig = new DeltaChannelConfig(this, channel.Clone() as DigitalChannel);
                base.Channels.Add(deltaChannelConfig);
            }

            foreach (var channel in analogChannels)
            {
                var deltaChannelConfig = new DeltaChannelConfig(this, channel.Clone() as AnalogueChannel);
                base.Channels.Add(new DeltaChannelConfig(this, channel.Clone() as AnalogueChannel));
            }

            NotifyPropertyChanged("AnalogueChannels");
            NotifyPropertyChanged("HasDigitalChannels");
            NotifyPropertyChanged("HasAnalogueChannels");
            NotifyPropertyChanged("DigitalChannels");
            NotifyPropertyChanged("Channels");

            AttachMessageCompressionEvents();
        }

        /// <summary>
        /// Grows or shrinks the list of control outputs to the requested count.
        /// </summary>
        /// <param name="outputCount"></param>
        internal void UpdateControlOutputs(int outputCount)
        {
            // The resize in finally runs even when the version is null or empty and the method
            // returns early. It also runs when the version string does not parse; the exception
            // still propagates after the resize.
            try
            {
                // find the version of the delta being used to decide if to force display of additional control outputs
                if (string.IsNullOrEmpty(LoggerInformation.ApplicationVersion.Value)) return;
                var version = new Version(LoggerInformation.ApplicationVersion.Value);
                // set the number correct if it has been set to 0 (can happen from new connection), and this is the correct version
                if (outputCount == 0 && version > DeltaLoggerConstants.WASTE_WATER_VERSION)
                    outputCount = 2;
            }
            finally
            {
                // Shrinking keeps the first outputCount entries: for example, Count 3 and
                // outputCount 1 removes the entries at positions 1 and 2. A negative outputCount
                // makes RemoveRange throw ArgumentOutOfRangeException.
                if (ControlOutputs.Count > outputCount)
                    ControlOutputs.RemoveRange(outputCount, ControlOutputs.Count - outputCount);
                else if (ControlOutputs.Count < outputCount)
                {
                    // New outputs are numbered from Count + 1 on, so growing from 1 to 3 adds
                    // outputs with index 2 and 3; these indexes are the Index attributes the XML
                    // save and load match on.
                    var index = ControlOutputs.Count + 1;
                    while (ControlOutputs.Count < outputCount)
                    {
                        ControlOutputs.Add(new ControlOutputConfig(index));
                        index++;
                    }
                }
            }
        }
		#endregion

		#region Internal Helpers

        /// <summary>
        /// The bulk of this code would ideally be inside the DigitalCommand rather than in here.
        /// </summary>
        /// <param name="targetChannelCount"></param>
        private DigitalChannel[] ChangeDigitalChannelLayout(int targetChannelCount)
        {
            // Works on a copy of the current digital channels; base.Channels is only rewritten by
            // the caller.
            var newDigitalChannels = new List<DigitalChannel>(DigitalChannels);
            var currentChannelCount = DigitalChannels.Length;

            if (currentChannelCount < targetChannelCount)
            {
                // New channels take the numbers after the current count: growing from 2 to 4
                // creates primary digital channels numbered 3 and 4.
                for (var newChannel = currentChannelCount + 1; newChannel <= targetChannelCount; newChannel++)
                {
                    var subChanIndex = new ChannelIndex(newChannel, ChannelType.Digital, SubChannel.Primary, false);
                    if (subChanIndex != null)
                    {
                        DigitalChannel newDigitalChan = null;
                        newDigitalChan = new DigitalChannel(subChanIndex);
                        newDigitalChannels.Add(newDigitalChan);
                        // Each new channel is hooked so that when it turns into a shadow,
                        // Channel_ShadowedIndexChanged attaches it to its parent and drops its
                        // wrapper.
                        newDigitalChan.ShadowStatusChanged += Channel_ShadowedIndexChanged;
                    }
                }
            }
            else if (currentChannelCount > targetChannelCount)
            {
                if (newDigitalChannels.Count != 0)
                {
                    // Shrinking removes from the end and unhooks each removed channel first: going
                    // from 4 to 2 removes positions 3 and then 2 (numbers 4 and 3).
                    for (var i = currentChannelCount; i > targetChannelCount; i--)
                    {
                        newDigitalChannels[i - 1].ShadowStatusChanged -= Channel_ShadowedIndexChanged;
                        newDigitalChannels.RemoveAt(i - 1);
                    }
                }
            }

            return newDigitalChannels.ToArray();
        }

	    private AnalogueChannel[] ChangeAnalogueChannelLayout(List<FieldAnalogChannelDescriptor> analogueChannelFields)
        {
            // Works on a copy of the current analogue channels, keeping existing objects where the
            // count allows.
            var newAnalogueChannel = new List<AnalogueChannel>(AnalogueChannels);
            var currentChannelCount = AnalogueChannels.Length;

            // Descriptors marked NotSupported are dropped, and the target count is how many
            // remain.
            var filteredAnalogueChannelFields = new List<FieldAnalogChannelDescriptor>(analogueChannelFields.FindAll(desc => desc.Value != AnalogueChannelCapability.NotSupported));
            var targetChannelCount = filteredAnalogueChannelFields.Count;

            if (currentChannelCount > targetChannelCount)
            {
                for (var i = currentChannelCount; i > targetChannelCount; i--)
                {
                    newAnalogueChannel[i - 1].ShadowStatusChanged -= Channel_ShadowedIndexChanged;
                    newAnalogueChannel.RemoveAt(i - 1);
                }
            }
            else if (currentChannelCount < targetChannelCount)
            {
                for (var i = currentChannelCount; i < targetChannelCount; i++)
                {
                    
                    if (filteredAnalogueChannelFields[i].Value != AnalogueChannelCapability.NotSupported)
                    {
                        // The channel number is the 1-based position of the descriptor in the
                        // unfiltered list, so gaps are kept: descriptors [Current, NotSupported,
                        // Voltage] on an empty layout give channels numbered 1 and 3. IndexOf
                        // finds the first equal descriptor, and the current pressure rating is
                        // passed in.
                        var newAnalogueChannelTemp = new AnalogueChannel(
                            filteredAnalogueChannelFields[i],
                            new ChannelIndex(
                                analogueChannelFields.IndexOf(filteredAnalogueChannelFields[i]) +1,
                                ChannelType.Analogue,
                                SubChannel.Primary,
                                false),
                            LoggerInformation.PressureRating.Value
                            );

                        newAnalogueChannel.Add(newAnalogueChannelTemp);
                        newAnalogueChannelTemp.ShadowStatusChanged += Channel_ShadowedIndexChanged;
                    }

                }
            }

            // After resizing, position i takes the i-th supported descriptor whenever it differs,
            // so kept channels pick up new capabilities; their ChannelIndex is not renumbered
            // here.
            for (var i = 0; i < filteredAnalogueChannelFields.Count; i++)
            {
                if (filteredAnalogueChannelFields[i] != newAnalogueChannel[i].AnalogueType)
                {
                    newAnalogueChannel[i].AnalogueType = filteredAnalogueChannelFields[i];
                }
            }
            return (newAnalogueChannel.ToArray());
        }

        private void CheckMessageCompressionAbility()
        {
            // Returns at once while a check is already running, which stops recursion through the
            // setters called below.
            if (m_IgnoreMessageCompressionChanges)
                return;

            m_IgnoreMessageCompressionChanges = true;

            var canSMSCompress = false;
            var isSMSCompressionEnabled = false;

            // Compression is possible only with at least one digital and one analogue channel,
            // when both first channels' commands report they can compress and the first analogue
            // type is internal.
            if (DigitalChannels.Length > 0 && AnalogueChannels.Length > 0)
            {
                if (DigitalChannels[0].DigitalCommand.CanSMSMessagesCompress() && AnalogueChannels[0].AnalogueCommand.CanSMSMessagesCompress()
                    && AnalogueChannels[0].AnalogueType.IsInternal)
                    canSMSCompress = true;
            }
            else
            {
                canSMSCompress = isSMSCompressionEnabled = false;
            }

            // Whether compression is on is read back from the message type pair that the
            // SMSCompressionEnabled setter writes: PrimaryEventExtended on the digital side and
            // LoggerFunctionStatus on the analogue side.
            if (DigitalChannels.Length > 0 && AnalogueChannels.Length > 0)
            {
                if (DigitalChannels[0].DigitalCommand.SMSMessageType.Value == MessageTypeCode.PrimaryEventExtended &&
                    AnalogueChannels[0].AnalogueCommand.SMSMessageType.Value == MessageTypeCode.LoggerFunctionStatus)
                    isSMSCompressionEnabled = true;
                else
                    isSMSCompressionEnabled = false;
            }
            // Compression cannot count as on when it is not possible.
            if (!canSMSCompress)
                isSMSCompressionEnabled = false;

            // Setting false here cascades through the CanSMSMessagesCompress setter into
            // SMSCompressionEnabled = false, which also rewrites the message types.
            CanSMSMessagesCompress = canSMSCompress;
            // Only switches the flag on; when compression is possible but the pair shows the
            // uncompressed codes, SMSCompressionEnabled keeps its previous value.
            if (isSMSCompressionEnabled)
                SMSCompressionEnabled = true;

            m_IgnoreMessageCompressionChanges = false;
        }

        private void RemoveChannelFromConfig(Channel channel)
        {
            DeltaChannelConfig deltaChannelConfig = null;
            // Each element of base.Channels is cast to DeltaChannelConfig, so another type in the
            // list throws InvalidCastException; the match is by reference to the channel object.
            foreach (DeltaChannelConfig tmpDeltaChannelCinfig in base.Channels)
            {
                if (tmpDeltaChannelCinfig.Channel == channel)
                {
                    deltaChannelConfig = tmpDeltaChannelCinfig;
                    break;
                }
                
            }
            
            // Nothing changes when no wrapper holds the channel.
            if(deltaChannelConfig != null)
                ((ArrayList)base.Channels).Remove(deltaChannelConfig);
        }
    
		/// <summary>
		/// Called when IgnoreFieldChanges is cleared; it ignores that flag but still respects the
		/// re-entry guard inside the check.
		/// </summary>
		private void ReassesConfigState()
		{
			CheckMessageCompressionAbility();
		}

        /// <summary>
        /// Some commands vary depending on the logger version. This assigns the version info to the channel commands
        /// Imortant when compressing message as some new config items where added to 522 as part of channelConfigCommands
        /// </summary>
        public void ApplyChannelCommandVersionInfo()
        {
            // Only ChannelIndexCommand instances among GetAllCommands are visited, so commands
            // that GetAllCommands filters out get no version information.
            var channelCommands = from command in GetAllCommands() where command is ChannelIndexCommand select command as ChannelIndexCommand;
            // One VersionInformation instance, with WASTE_WATER_VERSION as its minimum, is shared
            // by every command it is assigned to.
            var version522 = new VersionInformation() { MinVersion = DeltaLoggerConstants.WASTE_WATER_VERSION, HasMin = true };

            foreach (var command in channelCommands)
            {
                switch (command.ChannelIndex.ChannelType)
                {
                    case ChannelType.Digital:
                    case ChannelType.Analogue:
                    case ChannelType.SerialStation:
                        // Only derived channel commands of digital, analogue or serial-station
                        // type get it; non-derived commands and other channel types keep whatever
                        // they had.
                        if (command.ChannelIndex.IsDerived)
                            command.VersionInformation = version522;
                        break;
                }
            }
        }

        public Channel[] GetAllACDCChannels()
        {
            var all = new List<Channel>();
            foreach (var channel in Channels)
            {                
                if (channel is ACDCChannel)
                {
                        all.Add(channel);
                        if ((channel as ACDCChannel).ShadowChannel != null)
                        {
                            all.Add((channel as ACDCChannel).ShadowChannel);
                        }
                }
            }
            // Digital channels sort before analogue ones; within the same kind, channels sort by
            // ascending channel number. For example A3, D2, D1 becomes D1, D2, A3, with each
            // shadow placed by its own number.
            all.Sort((a,b) => (a is DigitalChannel && b is AnalogueChannel) ? -1 : (b is DigitalChannel && a is AnalogueChannel) ? 1 : a.Index.ChannelNumber - b.Index.ChannelNumber);

            return all.ToArray();
        }

        public Channel GetSerialChannel()
        {
            // Returns the first RS485 channel in Channels order, or null when the layout has none.
            foreach (var channel in Channels)
            {
                if (channel is RS485Channel)
                {
                    return channel;
                }
            }

            return null;
        }

        #endregion

        #region ICloneable Members

        public DeltaConfig CloneToFresh()
        {
            // The clone then loses its identity: serial and phone number are emptied and the state
            // is set to None explicitly, whatever the serial number handler did.
            var newConfig = (DeltaConfig)Clone();
            newConfig.SerialNumber = "";
            newConfig.PhoneNumber = "";
            newConfig.ConfigState = ConfigState.None;

            return newConfig;
        }

        public bool CopyFrom(DeltaConfig source)
        {
            // Both lists come from GetAllCommands, so commands are paired by position in that
            // order: basic commands, control outputs, channels sorted digital then analogue, then
            // serial.
            var sourceCommands = new List<Valmebex.Logger.DeltaSeries.Commands.DeltaCommand>(source.GetAllCommands());
            var destCommands = new List<Valmebex.Logger.DeltaSeries.Commands.DeltaCommand>(GetAllCommands());

            string.Join(Environment.NewLine, sourceCommands.OrderBy((t) => t.ToString()).Select((t) => t.ToString().Replace("\0", "")).ToArray());
            string.Join(Environment.NewLine, destCommands.OrderBy((t) => t.ToString()).Select((t) => t.ToString().Replace("\0", "")).ToArray());

            // Different command counts, for example different channel or output counts, mean the
            // layouts do not match and nothing is copied.
            if (destCommands.Count != sourceCommands.Count)
            {
                return false;
            }

            for (var p = 0; p < sourceCommands.Count(); p++)
            {
                var sourceCommand = sourceCommands[p];
                var destCommand = destCommands[p];

                // Pairs are checked one at a time, so a prefix mismatch found partway returns
                // false after the earlier pairs have already been copied.
                if (destCommand.CommandPrefix != sourceCommand.CommandPrefix)
                {
                    return false;
                }

                // Read-only destination commands are skipped but still count as matched.
                if (!destCommand.IsReadOnly)
                {
                    //Do the copy
                    destCommand.CopyFrom(sourceCommand);
                }
            }

            return true;
        }

        #endregion

        #region INotifyPropertyChanged Members

        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        
        public event PropertyChangedEventHandler PropertyChanged;

        
        #endregion

        #region PropertyChangedEventHandler

        void SerialNumber_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of the field's Value property moves the state: a non-empty serial
            // means ConfigFileLoaded, an empty or null one means None.
            if (e.PropertyName == "Value")
            {
                if (!string.IsNullOrEmpty(LoggerInformation.SerialNumber.Value))
                {
                    ConfigState = ConfigState.ConfigFileLoaded;
                }
                else
                {
                    ConfigState = ConfigState.None;    
                }
                
            }
        }

        private void LoggerType_ValueChanged(object sender, ValueChangedEventsArgs<string> e)
        {
            // The base class's logger description follows each new logger type value.
            SetLoggerDescription(e.NewValue);
        }

        private void PossibleSMSCompressionStateChange(object sender, ValueChangedEventsArgs<object> e)
        {
            // Field events are ignored while IgnoreFieldChanges is set; clearing the flag reruns
            // the check instead.
            if (!IgnoreFieldChanges)
                CheckMessageCompressionAbility();
        }

        /// <summary>
        /// The fields whose changes can change the compression state: those of the configuration
        /// commands of the first digital and the first analogue channel, and the analogue type.
        /// </summary>
        private List<Field> m_CompressionFields = new List<Field>();

        /// <summary>
        /// Hooks PossibleSMSCompressionStateChange to the fields of the current first digital and
        /// first analogue channel.
        /// </summary>
        private void AttachMessageCompressionEvents()
        {
            // With no digital channel FirstOrDefault gives null and none of its fields are hooked;
            // the same holds for the analogue side.
            var digitalChannel = DigitalChannels.FirstOrDefault();
            if (digitalChannel != null)
                m_CompressionFields.AddRange(digitalChannel.Configuration.Fields);
            var analogueChannel = AnalogueChannels.FirstOrDefault();
            if (analogueChannel != null)
            {
                m_CompressionFields.AddRange(analogueChannel.Configuration.Fields);
                m_CompressionFields.Add(analogueChannel.AnalogueType);
            }
            // Subscribing from the stored list means DettachMessageCompressionEvents unhooks
            // exactly these field instances later.
            foreach (var field in m_CompressionFields)
                field.UntypedValueChanged += PossibleSMSCompressionStateChange;
        }

        /// <summary>
        /// Unhooks the fields AttachMessageCompressionEvents hooked, even if the layout has changed
        /// since.
        /// </summary>
        private void DettachMessageCompressionEvents()
        {
            foreach (var field in m_CompressionFields)
                field.UntypedValueChanged -= PossibleSMSCompressionStateChange;
            // Clearing keeps each attach starting from an empty list; both ChangeChannelLayout
            // overloads detach before they attach, so a field is not hooked twice.
            m_CompressionFields.Clear();
        }

        void Channel_ShadowedIndexChanged(object sender, EventArgs e)
        {                       
            // The sender is cast to ACDCChannel; the handler acts only when the channel has just
            // become a shadow.
            if ((sender as ACDCChannel).IsShadowChannel)
            {
                var tempChannel = sender as Channel;
                // A working copy of the wrappers; ToArray(typeof(DeltaChannelConfig)) throws if
                // base.Channels holds any other type.
                var tmpConfigChannels = new List<DeltaChannelConfig>((DeltaChannelConfig[])((ArrayList)base.Channels).ToArray(typeof(DeltaChannelConfig)));

                var allTempConfigChannels = new List<DeltaChannelConfig>(((ArrayList)base.Channels).ToArray().Cast<DeltaChannelConfig>());

                foreach (var tmpConfigChannel in allTempConfigChannels)
                {
                    if (tmpConfigChannel.Channel == tempChannel)
                    {
                        // Drops the shadow's own wrapper from the copy, so the shadow leaves
                        // base.Channels and is reached only through its parent.
                        tmpConfigChannels.Remove(tmpConfigChannel);
                        break;
                    }
                }

                if (tempChannel is DigitalChannel)
                {
                    // DigitalChannels already leaves this channel out, since it now reports itself
                    // as a shadow. Its parent sits at position ChannelNumber − 2: a shadow
                    // numbered 2 is attached to the first digital channel. A number below 2 gives
                    // a negative index, which throws.
                    var digitalChannel = DigitalChannels[tempChannel.Index.ChannelNumber - 2];
                    digitalChannel.ShadowChannel = tempChannel as DigitalChannel;
                    tempChannel.ParentChannel = digitalChannel;
                }
                else if (tempChannel is AnalogueChannel)
                {
                    // Analogue shadows use ChannelNumber − 3: a shadow numbered 3 is attached to
                    // the first analogue channel.
                    var analogueChannel = AnalogueChannels[tempChannel.Index.ChannelNumber - 3];

                    analogueChannel.ShadowChannel = tempChannel as AnalogueChannel;
                    tempChannel.ParentChannel = analogueChannel;
                }


                ((ArrayList)base.Channels).Clear();
                ((ArrayList)base.Channels).AddRange(tmpConfigChannels);

                
                NotifyPropertyChanged("DigitalChannels");
                NotifyPropertyChanged("AnalogueChannels");
                NotifyPropertyChanged("Channels");



            }
        }
		#endregion

        #region Overridden methods / Custom Log File builder

        public override Type GetChannelConfigType()
        {
        	// This is the wrapper type that this class itself stores in base.Channels.
        	return typeof(DeltaChannelConfig);
        }

        /// <summary>
        /// A sentinel for cells that are meant to be blank, kept apart from values that happen to
        /// be empty strings until AssembleCustomLoggerInfo resolves it.
        /// </summary>
        private static object reportEmpty = new object();

        public override bool GetCustomLoggerInfo(string strMessage, ref ArrayList arData)
        {
            // The base call may add its own data to arData; its return value is not used.
            base.GetCustomLoggerInfo(strMessage, ref arData);

            // Only the "getreportsitedetails" message gets delta-specific rows; every other
            // message returns false.
            switch (strMessage)
            {
                case "getreportsitedetails":
                    return AssembleCustomLoggerInfo(ref arData);
                
            }
            return false;
        }

        private bool AssembleCustomLoggerInfo(ref ArrayList arData)
        {
            // Without a logger-sourced configuration nothing is added and false is returned.
            if (!m_ConfigFromLogger)
                return false;
            // Eight spaces put in front of labels mark the rows under a window heading.
            const string InsetHeading = "        ";

            // Rows are built as alternating label and value entries, so every label added below is
            // followed by exactly one value.
            var tempList = new List<object>();
            tempList.Add(LoggerFamily);
            tempList.Add(LoggerDescription);

            tempList.Add(ReportingResources.FirmwareVersion);
            tempList.Add(SoftwareVersion);
            tempList.Add(ReportingResources.NumAnalogChannels);
            tempList.Add(AnalogueChannels.Length.ToString());
            tempList.Add(ReportingResources.NumDigitalChannels);
            tempList.Add(DigitalChannels.Length.ToString());

            tempList.Add(ReportingResources.LoggingStart);
            tempList.Add(string.Format("{0} {1}",
                                       LoggingControl.LoggingStart.ToShortDateString(),
                                       LoggingControl.LoggingStart.ToShortTimeString()));
            tempList.Add(ReportingResources.LoggingEnd);
            tempList.Add(string.Format("{0} {1}",
                                       LoggingControl.LoggingEnd.ToShortDateString(),
                                       LoggingControl.LoggingEnd.ToShortTimeString()));
            tempList.Add(ReportingResources.CommissioningMode);
            tempList.Add(CommisioningMode.CommisioningModeFlag.Value.ToString());

            tempList.Add(ReportingResources.MessagingType);
            // IsFTPEnabled holds a nullable value; a null would throw InvalidOperationException at
            // the second .Value.
            tempList.Add(ModemPowerSchedule.IsFTPEnabled.Value.Value ? "FTP" : "SMS");
            tempList.Add(ReportingResources.FTPServerURL);
            tempList.Add(FTPConfiguration.FTPServerUrl.Value.ToString());
          
            tempList.Add(ReportingResources.HostNumber);
            tempList.Add(SMSConfiguration.HostNumber1.Value);
            tempList.Add(ReportingResources.AdditionalHostNumber1);
            tempList.Add(SMSConfiguration.HostNumber2.Value);
            tempList.Add(ReportingResources.AdditionalHostNumber2);
            tempList.Add(SMSConfiguration.HostNumber3.Value);

            tempList.Add(ReportingResources.AlarmNumber);
            tempList.Add(SMSConfiguration.AlarmNumber1.Value);
            tempList.Add(ReportingResources.AdditionalAlarmNumber);
            tempList.Add(SMSConfiguration.AlarmNumber2.Value);

            // Two sentinels give one blank label/value row between sections.
            AddReportGap(tempList);

            tempList.Add(ReportingResources.DataTransmissionWindow); //transmit      
            // A section heading is paired with a blank value, and its rows follow with indented
            // labels.
            tempList.Add(reportEmpty);
            tempList.Add(InsetHeading + ReportingResources.StartTime);
            tempList.Add(ModemPowerSchedule.TransmitWindowStart.Value.ToShortTimeString());
            tempList.Add(InsetHeading + ReportingResources.EndTime);
            tempList.Add(ModemPowerSchedule.TransmitWindowEnd.Value.ToShortTimeString());
            tempList.Add(InsetHeading + ReportingResources.Frequency);
            tempList.Add(ModemPowerSchedule.TransmitInterval.Value.ToLocalisedString(Resources.ResourceManager, "String_Enum_TimeInterval_"));
            tempList.Add(InsetHeading + ReportingResources.ActiveDays);
            tempList.Add(DayFlagsToString(ModemPowerSchedule.TransmitWindowDayFlags));

            tempList.Add(ReportingResources.RecieveWindow); //Reciever            
            tempList.Add(reportEmpty);
            tempList.Add(InsetHeading + ReportingResources.StartTime);
            tempList.Add(ModemPowerSchedule.RecieveWindowStart.Value.ToShortTimeString());
            tempList.Add(InsetHeading + ReportingResources.EndTime);
            tempList.Add(ModemPowerSchedule.RecieveWindowEnd.Value.ToShortTimeString());
            tempList.Add(InsetHeading + ReportingResources.Frequency);
            tempList.Add(ModemPowerSchedule.RecieveInterval.Value.ToLocalisedString(Resources.ResourceManager, "String_Enum_TimeInterval_"));
            tempList.Add(InsetHeading + ReportingResources.ActiveDays);
            tempList.Add(DayFlagsToString(ModemPowerSchedule.RecieveWindowDayFlags));


            //Standby
            tempList.Add(ReportingResources.StandbyWindow);
            tempList.Add(reportEmpty);
            tempList.Add(InsetHeading + ReportingResources.StartTime);
            tempList.Add(ModemPowerSchedule.StandbyWindowStart.Value.ToShortTimeString());
            tempList.Add(InsetHeading + ReportingResources.EndTime);
            tempList.Add(ModemPowerSchedule.StandbyWindowEnd.Value.ToShortTimeString());
            tempList.Add(InsetHeading + ReportingResources.ActiveDays);
            tempList.Add(DayFlagsToString(ModemPowerSchedule.StandbyWindowDayFlags));

            // Real empty strings become a single space and sentinels become "", so in the output
            // only deliberate blanks are truly empty. For example, an empty HostNumber2 is
            // reported as " ".
            for (var i = 0; i < tempList.Count; i++)
            {
                var temp = tempList[i];
                if (temp as string == "")
                {
                    tempList[i] = " ";
                }
                else if (temp == reportEmpty)
                {
                    tempList[i] = "";
                }
            }


            arData.AddRange(tempList);
            return (true);
        }

        private static void AddReportGap(List<object> arData)
        {
            // Adds one blank label and one blank value, which AssembleCustomLoggerInfo later turns
            // into "".
            arData.Add(reportEmpty);
            arData.Add(reportEmpty);
        }

        private string DayFlagsToString(FieldMultiFlag flags)
        {
            var everyDay = true;
            var noDays = true;
            bool addedDay = false;
            var localisedDayOfWeek = new StringBuilder();
            // Flags are indexed by DayOfWeek number, with Sunday as 0, and are visited Monday
            // through Saturday and then Sunday.
            for (var i = 1; i < 8; i++)
            {
                // The seventh pass is mapped to Sunday (0), and the check below ends the loop
                // after it, so Sunday is listed last.
                if (i == 7) i = 0;
                var value = flags[i].Value.Value;                
                if(value)
                {
                    if (addedDay)
                        localisedDayOfWeek.Append(", ");
                    localisedDayOfWeek.Append(((DayOfWeek)i).ToLocalisedString(ReportingResources.ResourceManager, String.Empty));
                    addedDay = true;
                    noDays = false;
                }
                else
                {
                    everyDay = false;                  
                }
                // Without this break the loop would continue from 0 to 1 and never end.
                if (i == 0) break;
            }
            // All seven set gives the localised EveryDay text and none set gives Disabled;
            // otherwise the set days are listed, for example Monday and Tuesday as "Monday,
            // Tuesday" in localised form.
            if (everyDay)
                return ReportingResources.EveryDay;
            else if (noDays)
                return ReportingResources.Disabled;
            return localisedDayOfWeek.ToString();
        }

        private void AssembleAnalogChannelInfo(ref ArrayList arData)
        {
            int count = 1;
            
            foreach (var channelDescriptor in LoggerInformation.AnalogueChannels.Channels)
            {
                
                arData.Add("<Analogue Channel >" + count);
                arData.Add(string.Empty);




                arData.Add("\t" + ReportingResources.InputCapabilities);
                bool listItemWritten = false;


                var analogString = string.Empty;

                if (channelDescriptor.HasCurrent)
                {

                    if (listItemWritten)
                        analogString += ", ";
                    analogString += channelDescriptor.HasCurrent ? Resources.String_AnalogChannel_Current : string.Empty;
                }
                if (channelDescriptor.HasMilliVolt)
                {
                    if (listItemWritten)
                        analogString += ", ";
                    analogString += channelDescriptor.HasMilliVolt ? Resources.String_AnalogChannel_External : string.Empty;
                }
                if (channelDescriptor.HasVoltage)
                {
                    if (listItemWritten)
                        analogString += ", ";
                    analogString += channelDescriptor.HasVoltage ? Resources.String_AnalogChannel_Voltage : string.Empty;
                }
                
                arData.Add(analogString);

                count++;
            }

        }
        #endregion

        #region XML SAVE / LOAD

        protected override void LoadXMLLoggerConfigSection(XmlElement objLoggerConfigNode)
        {
            // The base section is loaded first; the properties parsed below read the fields it may
            // have filled.
            base.LoadXMLLoggerConfigSection(objLoggerConfigNode);
            // The delta-specific parts are read only when the element is named after LoggerFamily
            // ("DeltaSeries").
            if (objLoggerConfigNode.Name == LoggerFamily)
            {

                // Each of these properties reads the same command field it parses into, so the
                // field is re-parsed from its current value; SiteName goes back trimmed.
                Name.SiteName.Parse(SiteName);
                LoggerInformation.SerialNumber.Parse(SerialNumber);
                LoggerInformation.SensorPICVersion.Parse(HardwareVersion);
                LoggerInformation.ApplicationVersion.Parse(SoftwareVersion);

                // GetElementsByTagName searches all descendants, and only the first match is used;
                // the same holds for each section below.
                var extendedLoggerInfoNodes = objLoggerConfigNode.GetElementsByTagName("ExtendedLoggerInformation");
                if (extendedLoggerInfoNodes.Count > 0)
                {
                    var extendedLoggerInfo = (XmlElement)extendedLoggerInfoNodes[0];

                    ConfigFromLogger = GetXMLAttributeBool(extendedLoggerInfo, "IsConfigFromLogger", false);
                    // Missing attributes give "" to Parse, so how a missing value is handled is
                    // left to each field's Parse.
                    LoggerInformation.DigitalChannels.Parse(GetXMLAttributeString(extendedLoggerInfo, "DigitalChannelCount", ""));
                    LoggerInformation.AnalogueChannels.Parse(GetXMLAttributeString(extendedLoggerInfo, "AnalogueChannels", ""));
                    LoggerInformation.LoggerType.Parse(GetXMLAttributeString(extendedLoggerInfo, "LoggerType", ""));
                    LoggerInformation.HasModem.Parse(GetXMLAttributeString(extendedLoggerInfo, "HasModem", ""));

                    // Boost time is set only when the attribute is present; otherwise it keeps its
                    // current value, and BasePulseUnits2 below follows the same rule.
                    if (extendedLoggerInfo.HasAttribute("AnalogueBoostTime"))
                    {
                        AnalogueBoostTime.BoostTime = GetXMLAttributeUShort(extendedLoggerInfo, "AnalogueBoostTime", "");
                    }

                    TimeSync.IgnoreDST.Parse(GetXMLAttributeString(extendedLoggerInfo, "IgnoreDST", ""));
                    TimeSync.DoSync.Parse(GetXMLAttributeString(extendedLoggerInfo, "UseTimeSync", ""));
                    TimeSync.DaysBetweenSync.Parse(GetXMLAttributeString(extendedLoggerInfo, "DaysBetweenSync", ""));
                    TimeSync.AdjustmentThreshold.Parse(GetXMLAttributeString(extendedLoggerInfo, "AdjustmentThreshold", ""));
                    AdditionalInformation.Digital1FCALUnits.Parse(GetXMLAttributeString(extendedLoggerInfo, "BasePulseUnits", ""));
                    if (extendedLoggerInfo.HasAttribute("BasePulseUnits2"))
                        AdditionalInformation.Digital2FCALUnits.Parse(GetXMLAttributeString(extendedLoggerInfo, "BasePulseUnits2", ""));
                    
                    // The site ID goes straight into the FTPFileDetails field, so the base SiteID
                    // value is not changed here.
                    FTPFileDetails.SiteID.Value = GetXMLAttributeString(extendedLoggerInfo, "SiteID", string.Empty);

                    // Must come after the channel counts and analogue descriptors above are
                    // parsed; the layout is built with the default wiring option, so no serial
                    // channel is added.
                    ChangeChannelLayout(LoggerInformation.DigitalChannels.Value,
                                    LoggerInformation.AnalogueChannels.Channels);

                    // Runs after ApplicationVersion was parsed, because UpdateControlOutputs reads
                    // it to decide whether a zero count becomes 2.
                    UpdateControlOutputs(LoggerInformation.ControlOutputCount.Value);
                    


                }



                var smsConfigNodes = objLoggerConfigNode.GetElementsByTagName("SMSConfiguration");
                if (smsConfigNodes.Count > 0)
                {

                    var smsConfigNode = (XmlElement)smsConfigNodes[0];
                    // The SMS section holds two host numbers and two alarm numbers; the save
                    // writes the same four attribute names.
                    SMSConfiguration.HostNumber1.Parse(GetXMLAttributeString(smsConfigNode, "HostNumber1", ""));
                    SMSConfiguration.HostNumber2.Parse(GetXMLAttributeString(smsConfigNode, "HostNumber2", ""));
                    SMSConfiguration.AlarmNumber1.Parse(GetXMLAttributeString(smsConfigNode, "AlarmNumber1", ""));
                    SMSConfiguration.AlarmNumber2.Parse(GetXMLAttributeString(smsConfigNode, "AlarmNumber2", ""));
                }

                var ftpConfigNodes = objLoggerConfigNode.GetElementsByTagName("FTPConfiguration");
                if (ftpConfigNodes.Count > 0)
                {

                    var ftpConfigNode = (XmlElement)ftpConfigNodes[0];

                    this.FTPConfiguration.FTPServerUrl.Parse(GetXMLAttributeString(ftpConfigNode, "ServerURI", ""));
                    this.FTPConfiguration.Username.Parse(GetXMLAttributeString(ftpConfigNode, "Username", ""));
                    // The stored password passes through ConfigFile.Decrypt before parsing; the
                    // save writes it through ConfigFile.Encrypt, so the two must stay a matching
                    // pair.
                    this.FTPConfiguration.Password.Parse(
                        ConfigFile.Decrypt(GetXMLAttributeString(ftpConfigNode, "Password", "")));

                }


                var modemPowerScheduleNodes = objLoggerConfigNode.GetElementsByTagName("ModemPowerSchedule");
                if (modemPowerScheduleNodes.Count > 0)
                {
                    var powerScheduleNode = (XmlElement) modemPowerScheduleNodes[0];
                    ModemPowerSchedule.IsFTPEnabled.Parse(GetXMLAttributeString(powerScheduleNode, "IsFTPEnabled", ""));
                    // The default URL is set first and the attribute's value is then parsed over
                    // it; the port is set the same way below, starting from DefaultPort.
                    GPRSSyncDetails.URL.Value = GPRSSyncScript.DefaultURL;
                    GPRSSyncDetails.URL.Parse(GetXMLAttributeString(powerScheduleNode, "GPRSSyncScriptURL", ""));
                    GPRSSyncDetails.Port.Parse(GPRSSyncScript.DefaultPort);
                    GPRSSyncDetails.Port.Parse(GetXMLAttributeString(powerScheduleNode, "GPRSSyncScriptPort", ""));
                    ModemPowerSchedule.TransmitWindowStart.Parse(GetXMLAttributeString(powerScheduleNode,
                                                                                       "TransmitWindowStart", ""));
                    ModemPowerSchedule.TransmitWindowEnd.Parse(GetXMLAttributeString(powerScheduleNode,
                                                                                    "TransmitWindowEnd", ""));
                    ModemPowerSchedule.TransmitWindowDayFlags.Parse(GetXMLAttributeString(powerScheduleNode,
                                                                 "TransmitWindowDayFlags", ""));
                    ModemPowerSchedule.TransmitInterval.Parse(GetXMLAttributeString(powerScheduleNode,
                                                                             "TransmitInterval", ""));
                    ModemPowerSchedule.RecieveWindowStart.Parse(GetXMLAttributeString(powerScheduleNode,
                                                                                     "RecieveWindowStart", ""));
                    ModemPowerSchedule.RecieveWindowEnd.Parse(GetXMLAttributeString(powerScheduleNode,
                                                                                   "RecieveWindowEnd", ""));
                    ModemPowerSchedule.RecieveWindowDayFlags.Parse(GetXMLAttributeString(powerScheduleNode,
                                                                 "RecieveWindowDayFlags", ""));
                    ModemPowerSchedule.RecieveInterval.Parse(GetXMLAttributeString(powerScheduleNode,
                                                                             "RecieveInterval", ""));
                    ModemPowerSchedule.StandbyWindowStart.Parse(GetXMLAttributeString(powerScheduleNode,
                                                                 "StandbyWindowStart", ""));
                    ModemPowerSchedule.StandbyWindowEnd.Parse(GetXMLAttributeString(powerScheduleNode,
                                                                   "StandbyWindowEnd", ""));
                    ModemPowerSchedule.StandbyWindowDayFlags.Parse(GetXMLAttributeString(powerScheduleNode,
                                                                 "StandbyWindowDayFlags", ""));
                    ModemPowerSchedule.OldestDataFirst.Parse(GetXMLAttributeString(powerScheduleNode,
                                                                 "OldestDataFirst", ""));
                    // Commissioning mode is read from the modem schedule element, where the save
                    // also writes it.
                    CommisioningMode.CommisioningModeFlag.Parse(GetXMLAttributeString(powerScheduleNode, "CommisioningMode", ""));
                }

                var loggingControlNodes = objLoggerConfigNode.GetElementsByTagName("LoggingControl");
                if (loggingControlNodes.Count > 0)
                {
                    var loggingControlNode = (XmlElement)loggingControlNodes[0];

                    LoggingControl.StartDate.Parse(GetXMLAttributeString(loggingControlNode, "StartDate", ""));
                    LoggingControl.StartTime.Parse(GetXMLAttributeString(loggingControlNode, "StartTime", ""));
                    LoggingControl.EndDate.Parse(GetXMLAttributeString(loggingControlNode, "EndDate", ""));
                    LoggingControl.EndTime.Parse(GetXMLAttributeString(loggingControlNode, "EndTime", ""));
                    LoggingControl.MinBytesBeforePurge.Parse(GetXMLAttributeString(loggingControlNode, "MinBytesBeforePurge", ""));
                }

                // The loaded values become the baseline for the basic commands. Control outputs
                // are loaded after this, and LoadXMLLoggerConfigFinished later accepts every
                // command.
                m_BasicCommands.ForEach(command => command.AcceptChanges());


                var controlOutputList = objLoggerConfigNode.GetElementsByTagName("ControlOutputs");
                if (controlOutputList.Count > 0)
                {
                    // Only outputs already in ControlOutputs are filled, so this must follow
                    // UpdateControlOutputs above.
                    LoadXMLControlOutputs((XmlElement)controlOutputList[0]);
                }
            }
        }

        protected override void SaveXMLLoggerConfigSection(XmlElement objLoggerConfigElement)
        {
            // The base section is written first; everything below is added as child elements of
            // the same logger element.
            base.SaveXMLLoggerConfigSection(objLoggerConfigElement);

            // These attribute names must match the ones LoadXMLLoggerConfigSection reads.
            var extendedInformation = objLoggerConfigElement.AppendChild(XMLDocument.CreateElement("ExtendedLoggerInformation")) as XmlElement;
            extendedInformation.SetAttribute("IsConfigFromLogger", m_ConfigFromLogger.ToString());
            extendedInformation.SetAttribute("SiteID", FTPFileDetails.SiteID.Value);

            extendedInformation.SetAttribute("IgnoreDST", TimeSync.IgnoreDST.ToString());
            extendedInformation.SetAttribute("UseTimeSync", TimeSync.DoSync.ToString());
            extendedInformation.SetAttribute("DaysBetweenSync", TimeSync.DaysBetweenSync.ToString());
            extendedInformation.SetAttribute("AdjustmentThreshold", TimeSync.AdjustmentThreshold.ToString());
            extendedInformation.SetAttribute("AnalogueBoostTime", AnalogueBoostTime.BoostTime.ToString());
            extendedInformation.SetAttribute("BasePulseUnits", AdditionalInformation.Digital1FCALUnits.ToString());
            extendedInformation.SetAttribute("BasePulseUnits2", AdditionalInformation.Digital2FCALUnits.ToString());
            // A null logger type is written as an empty string.
            if (LoggerInformation.LoggerType.Value == null)
            {
                extendedInformation.SetAttribute("LoggerType", String.Empty);    
            }
            else
            {
                extendedInformation.SetAttribute("LoggerType", LoggerInformation.LoggerType.Value.ToString());
            }
            
            extendedInformation.SetAttribute("DigitalChannelCount", LoggerInformation.DigitalChannels.Value.ToString());
            extendedInformation.SetAttribute("AnalogueChannels", LoggerInformation.AnalogueChannels.ToString(false));
            extendedInformation.SetAttribute("HasModem", LoggerInformation.HasModem.ToString(false));




            // Pairs with the SMSConfiguration section read during load.
            var smsConfiguration = objLoggerConfigElement.AppendChild(XMLDocument.CreateElement("SMSConfiguration")) as XmlElement;
            smsConfiguration.SetAttribute("HostNumber1", SMSConfiguration.HostNumber1.Value);
            smsConfiguration.SetAttribute("HostNumber2", SMSConfiguration.HostNumber2.Value);
            smsConfiguration.SetAttribute("AlarmNumber1", SMSConfiguration.AlarmNumber1.Value);
            smsConfiguration.SetAttribute("AlarmNumber2", SMSConfiguration.AlarmNumber2.Value);
            

            var ftpConfiguration = objLoggerConfigElement.AppendChild(XMLDocument.CreateElement("FTPConfiguration")) as XmlElement;
            ftpConfiguration.SetAttribute("ServerURI", this.FTPConfiguration.FTPServerUrl.Value);
            ftpConfiguration.SetAttribute("Username", this.FTPConfiguration.Username.Value);
            ftpConfiguration.SetAttribute("Password", ConfigFile.Encrypt(this.FTPConfiguration.Password.Value));
            
            smsConfiguration.AppendChild(XMLDocument.CreateElement("RegistrationRetry"));

            var modemPowerSchedule = objLoggerConfigElement.AppendChild(XMLDocument.CreateElement("ModemPowerSchedule")) as XmlElement;

            modemPowerSchedule.SetAttribute("IsFTPEnabled", ModemPowerSchedule.IsFTPEnabled.ToString());
            modemPowerSchedule.SetAttribute("GPRSSyncScriptURL", GPRSSyncDetails.URL.ToString());
            modemPowerSchedule.SetAttribute("GPRSSyncScriptPort", GPRSSyncDetails.Port.ToString());
            modemPowerSchedule.SetAttribute("OldestDataFirst", ModemPowerSchedule.OldestDataFirst.ToString());
            modemPowerSchedule.SetAttribute("CommisioningMode", CommisioningMode.CommisioningModeFlag.ToString());
            modemPowerSchedule.SetAttribute("RecieveWindowStart", ModemPowerSchedule.RecieveWindowStart.ToString());
            modemPowerSchedule.SetAttribute("RecieveWindowEnd", ModemPowerSchedule.RecieveWindowEnd.ToString());
            modemPowerSchedule.SetAttribute("RecieveWindowDayFlags", ModemPowerSchedule.RecieveWindowDayFlags.ToString());
            modemPowerSchedule.SetAttribute("RecieveInterval", ModemPowerSchedule.RecieveInterval.ToString());
            modemPowerSchedule.SetAttribute("TransmitWindowStart", ModemPowerSchedule.TransmitWindowStart.ToString());
            modemPowerSchedule.SetAttribute("TransmitWindowEnd", ModemPowerSchedule.TransmitWindowEnd.ToString());
            modemPowerSchedule.SetAttribute("TransmitWindowDayFlags", ModemPowerSchedule.TransmitWindowDayFlags.ToString());
            modemPowerSchedule.SetAttribute("TransmitInterval", ModemPowerSchedule.TransmitInterval.ToString());
            modemPowerSchedule.SetAttribute("StandbyWindowStart", ModemPowerSchedule.StandbyWindowStart.ToString());
            modemPowerSchedule.SetAttribute("StandbyWindowEnd", ModemPowerSchedule.StandbyWindowEnd.ToString());
            modemPowerSchedule.SetAttribute("StandbyWindowDayFlags", ModemPowerSchedule.StandbyWindowDayFlags.ToString());

            var loggingControl = objLoggerConfigElement.AppendChild(XMLDocument.CreateElement("LoggingControl")) as XmlElement;
            loggingControl.SetAttribute("StartDate", LoggingControl.StartDate.ToString());
            loggingControl.SetAttribute("StartTime", LoggingControl.StartTime.ToString());
            loggingControl.SetAttribute("EndDate", LoggingControl.EndDate.ToString());
            loggingControl.SetAttribute("EndTime", LoggingControl.EndTime.ToString());
            loggingControl.SetAttribute("MinBytesBeforePurge", LoggingControl.MinBytesBeforePurge.ToString());

            var controlOutputList = objLoggerConfigElement.OwnerDocument.CreateElement("ControlOutputs");
            objLoggerConfigElement.AppendChild(controlOutputList); 
            // Each output is written as an OutputGroup child of this element, matching what
            // LoadXMLControlOutputs looks up.
            SaveXMLControlOutputs(controlOutputList);


        }

        protected override void LoadXMLLoggerConfigFinished(XmlElement objLoggerConfigElement)
        {
	        base.LoadXMLLoggerConfigFinished(objLoggerConfigElement);

            // Runs after the whole load, so the channel and control output commands filled during
            // it also get a clean baseline.
            this.AcceptAllChanges();

            NotifyPropertyChanged("AnalogueChannels");
            NotifyPropertyChanged("DigitalChannels");
            NotifyPropertyChanged("Channels");

        }

        private void SaveXMLControlOutputs(XmlElement controlOutputsElement)
        {
            // Each output becomes an OutputGroup with its Index attribute and three children named
            // RegularOutput, AutomaticOutput and OutputSetup, the names the load searches for.
            foreach(var item in ControlOutputs)
            {
                var output = controlOutputsElement.OwnerDocument.CreateElement("OutputGroup");
                output.SetAttribute("Index", item.Index.ToString());

                var sb = new StringBuilder();
                // The three commands are serialized into one string buffer, which becomes the
                // group's inner XML at the end.
                var xmlWriter = new XmlTextWriter(new StringWriter(sb));
                CommandSerialization.SerializeToXml(item.RegularOutput, "RegularOutput", xmlWriter);
                CommandSerialization.SerializeToXml(item.AutomaticOutput, "AutomaticOutput", xmlWriter);
                CommandSerialization.SerializeToXml(item.SetupCommand, "OutputSetup", xmlWriter);

                // Setting InnerXml parses the buffered text into child nodes of the group.
                output.InnerXml = sb.ToString();
                controlOutputsElement.AppendChild(output);
             }
        }

        private void LoadXMLControlOutputs(XmlLinkedNode controlOutputsElement)
        {            
            try
            {                
                // The navigator is positioned on the ControlOutputs element.
                var navigator = controlOutputsElement.CreateNavigator();
                // Names are matched by local name, as a loaded site file puts every element in
                // the namespace its root declares.
                foreach (var item in ControlOutputs)
                {
                    // Each path picks the named child of the OutputGroup whose Index equals this
                    // output's index; groups with an index that matches no current output are
                    // never read.
                    var commands = new[]{ new {
                                            Path = string.Format("//*[local-name()='OutputGroup'][@Index='{0}']/*[local-name()='RegularOutput']", item.Index), 
                                            Command = (DeltaCommand)item.RegularOutput}, 
                                        new {
                                            Path = string.Format("//*[local-name()='OutputGroup'][@Index='{0}']/*[local-name()='AutomaticOutput']", item.Index),
                                            Command = (DeltaCommand)item.AutomaticOutput},
                                        new {
                                            Path = string.Format("//*[local-name()='OutputGroup'][@Index='{0}']/*[local-name()='OutputSetup']", item.Index),
                                            Command =  (DeltaCommand)item.SetupCommand}
                    };

                    foreach (var path in commands)
                    {
                        if (path != null)
                        {
                            // The leading "//" lets each path match anywhere in the document, and
                            // SelectSingleNode takes the first match; when there is no match the
                            // command keeps its current values.
                            var itemNavigator = navigator.SelectSingleNode(path.Path);
                            if (itemNavigator != null)
                            {
                                // The matched element's outer XML is read again with a fresh
                                // reader and deserialized into the output's existing command
                                // object.
                                var xmlReader = new XmlTextReader(new StringReader(itemNavigator.OuterXml));
                                CommandSerialization.DeserializeFromXml(path.Command, xmlReader);
                            }
                        }
                    }               
                }
            }
            catch(Exception)
            {
                //This is a experimental addition
            }
        }
        #endregion

        #region Common Command Based Methods
     
        public object Clone()
        {
            // The new instance gets its own command objects and hooks from the constructor.
            var cloneDeltaConfig = new DeltaConfig();

            // Only these seven commands are copied, through their string forms; the remaining
            // basic commands keep the defaults of a new instance.
            cloneDeltaConfig.LoggerInformation.Parse(LoggerInformation.ToString());
            cloneDeltaConfig.Name.Parse(Name.ToString());
            cloneDeltaConfig.ModemPowerSchedule.Parse(ModemPowerSchedule.ToString());
            cloneDeltaConfig.FTPConfiguration.Parse(FTPConfiguration.ToString());
            cloneDeltaConfig.SMSConfiguration.Parse(SMSConfiguration.ToString());
            cloneDeltaConfig.HostBlock.Parse(HostBlock.ToString());
            cloneDeltaConfig.LoggingControl.Parse(LoggingControl.ToString());

            // Builds a layout from the parsed counts first; the next call clears base.Channels and
            // replaces it with clones of this instance's channels.
            cloneDeltaConfig.ChangeChannelLayout(cloneDeltaConfig.LoggerInformation.DigitalChannels.Value, cloneDeltaConfig.LoggerInformation.AnalogueChannels.Channels);
            // Neither call adds a serial channel, so the clone holds only digital and analogue
            // channels.
            cloneDeltaConfig.ChangeChannelLayout(DigitalChannels,AnalogueChannels);

            // Only the number of control outputs is matched; the outputs are created new, and
            // their command values are not taken from this instance.
            cloneDeltaConfig.UpdateControlOutputs(LoggerInformation.ControlOutputCount.Value);

            return cloneDeltaConfig;
        }

        public IEnumerable<DeltaCommand> GetAllCommands()
        {
            // Order is basic commands, then control outputs, then the non-shadow digital and
            // analogue channels in GetAllACDCChannels order. CopyFrom and
            // ApplyChannelCommandVersionInfo rely on this order.
            var all = m_BasicCommands.Concat(ControlOutputs.SelectMany(p => p.GetAllCommands())).Concat(
                GetAllACDCChannels().Where(p => !(p as ACDCChannel).IsShadowChannel).SelectMany(chan => chan.GetAllCommands()));

            var serial = GetSerialChannel();
            if (serial != null)
            {
                all = all.Concat(serial.GetAllCommands());
                // With a serial channel present, commands with prefix "PRT" or "PFR" are removed
                // from the whole sequence, basic commands included.
                all = all.Where(p => p.CommandPrefix != "PRT" && p.CommandPrefix != "PFR");
            }

	        // Version filtering runs before Distinct, and Distinct removes repeats by the
	        // commands' own equality.
	        return SupportedCommandsOnly(all).Distinct();
        }

        public IEnumerable<DeltaCommand> GetCommands(CommandProviderArgs args)
        {
            // Unlike GetAllCommands, this includes shadow channels and passes the arguments
            // through to each provider.
            var all = m_BasicCommands.Concat(ControlOutputs.SelectMany(p => p.GetCommands(args))).Concat(
                GetAllACDCChannels().SelectMany(chan => chan.GetCommands(args)));

            var serial = GetSerialChannel();
            if (serial != null)
            {
                all = all.Concat(serial.GetCommands(args));
                all = all.Where(p => p.CommandPrefix != "PRT" && p.CommandPrefix != "PFR");
            }

			return SupportedCommandsOnly(all).Distinct();
        }

        public IEnumerable<DeltaCommand> SupportedCommandsOnly(IEnumerable<DeltaCommand> source)
        {
            // With no software version known, every command is treated as supported.
            if (string.IsNullOrEmpty(SoftwareVersion))
                return source;

            return source.Where(p =>
            {
                if (!(p is IVersionLimited))
                    return true;

                // The version is parsed for each version-limited command while the sequence is
                // enumerated; an unparsable version string, for example "abc", drops every
                // version-limited command and keeps the rest.
                try
                {
                    return (p as IVersionLimited).IsSupported(new Version(SoftwareVersion));
                }
                catch
                {
                    return false;
                }
            });
        }

        #endregion
    }
}
