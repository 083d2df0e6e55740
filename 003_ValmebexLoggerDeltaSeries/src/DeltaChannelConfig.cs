/*
 * Maps one logger channel to and from its XML configuration element, and keeps a live channel
 * object next to the base channel config. A config is built in one of two ways. It can be wrapped
 * around an existing channel, where the constructor derives the ID and the default logging
 * function. Or it is filled by LoadChannelXML, which parses the ID, picks the analogue, serial or
 * digital loader by channel type, and builds a new channel before reading the alarm and any shadow
 * channel. SaveChannelXML goes the other way: it rebuilds the logging-function list, then writes
 * the alarm, the type-specific element and the shadow channel. Element lookups take the first
 * matching descendant at any depth, so later loads depend on the save order, which writes the
 * nested ShadowChannel element last.
 */
using System;
using System.Collections;
using System.Xml;

using DalleRex.CommonData;
using static DalleRex.CommonData.LoggerConfig;
using Valmebex.Logger.DeltaSeries.Commands;
using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries
{
    /// <summary>
    /// Keeps the channel in m_channel, which every save and load method below reads or replaces.
    /// Each of the three Load methods assigns a newly built channel, so after LoadChannelXML gets
    /// past its base load, m_channel is set. The Save methods cast it to the concrete channel and
    /// configuration types they expect, so they must only be reached for the matching channel type,
    /// which SaveChannelXML selects by checking the type first.
    /// </summary>
    public class DeltaChannelConfig : ChannelConfig
    {
        /// <summary>
        /// Null for configs made by the parameterless or single-argument constructor until
        /// LoadChannelXML builds a channel; the two-argument constructor sets it directly.
        /// </summary>
        Channel m_channel = null;
        /// <summary>
        /// Read-only view of m_channel; the shadow-channel code reads another config's channel
        /// through it.
        /// </summary>
        public Channel Channel
        {
            get { return m_channel; }
        }

        /// <summary>
        /// The switch compares the whole flag value, so only a type of exactly Analogue combined
        /// with Normal counts. Analogue with any other flag, or no channel at all, gives false.
        /// </summary>
        public bool IsAnalogue
        {
            get {
                if (m_channel == null)
                {
                    return false;
                }

                switch (m_channel.Index.ChannelType)
                {
                    case (ChannelType.Analogue | ChannelType.Normal):
                        return true;
                    default:
                        return false;
                }
            }
        }

        #region Constructor
        /// <summary>
        /// Leaves m_channel null, so IsAnalogue is false and BuildLoggingFunctions changes nothing
        /// until LoadChannelXML creates the channel. LoadShadowChannelInformation uses this form,
        /// so no description handler is subscribed.
        /// </summary>
        public DeltaChannelConfig(DeltaConfig config)
            : base(config)
        {
        }

        /// <summary>
	    /// Need a parameterless constructor for Activator.CreateInstance(Type type)
	    /// </summary>
        public DeltaChannelConfig()
        {
        }

        /// <summary>
        /// Custom constructor to set up the Logging function before loading the channel
        /// Needs to be the first item.
	    /// </summary>
        public DeltaChannelConfig(DeltaConfig config, Channel channel)
            : base(config)
        {
            // channel must not be null: its Index is read below without a check. It is stored
            // first because IsAnalogue, tested below, reads m_channel.
            m_channel = channel;

            LoggerConfig.IgnoreProperty("IsAnalogue");

            // Set ID and Default logging function
            ID = channel.Index.ToString();
            // Analogue channels keep the plain index string as ID and take their logging function
            // from the channel's description field, then follow later changes through the handler
            // below. The subscription leaves the channel's field holding a reference to this
            // config until it is removed, as SaveShadowChannelInformation does for its temporary
            // config.
            if (IsAnalogue)
            {
                // Use Sensor configuration...
                LoggingFunction =  (m_channel as AnalogueChannel).AnalogueCommand.ChannelDescriptionEnum.Value;
                ID = m_channel.Index.ToString();
                (m_channel as AnalogueChannel).AnalogueCommand.ChannelDescriptionEnum.ValueChanged += ChannelDescriptionEnum_ValueChanged;
            }
            else
            {
                // Events and Pulses have different IDs than unit ID, so replace it
                LoggingFunction = LoggingFunctionEnum.Events;
                // Every non-analogue channel takes this branch, serial ones included. Example: the
                // new ID keeps the channel number and type, but its sub-channel becomes Pulse1 and
                // its last flag false, whatever sub-channel the channel's own index had.
                ID = (new ChannelIndex(m_channel.Index.ChannelNumber,
                    m_channel.Index.ChannelType,
                    SubChannel.Pulse1, false)).ToString();
            }
        }

        /// <summary>
        /// Ignores the event arguments and re-reads the field's current Value, so after each change
        /// LoggingFunction equals the channel's description.
        /// </summary>
        void ChannelDescriptionEnum_ValueChanged(object sender, ValueChangedEventsArgs<LoggingFunctionEnum> e)
        {
            LoggingFunction = (m_channel as AnalogueChannel).AnalogueCommand.ChannelDescriptionEnum.Value;
        }

        #endregion


        #region Overrides


        /// <summary>
        /// Returns true even when the base load fails; then nothing below runs and m_channel stays
        /// as it was. The order of steps matters. ID is parsed after the base load to pick a
        /// loader, the loader creates m_channel, and only then can the custom name, the alarm and
        /// the shadow channel be written into that new channel.
        /// </summary>
        protected override bool LoadChannelXML(XmlElement objChannelConfigElement)
        {
            if (base.LoadChannelXML(objChannelConfigElement))
            {
                ChannelIndex channelIndex = ChannelIndex.FromString(ID);

                // Initialise config
                switch (channelIndex.ChannelType)
                {
                    // The depth-flow table is read second because it writes into the
                    // AnalogueChannel that LoadAnalogueChannel has just created.
                    case ChannelType.Analogue | ChannelType.Normal:
                        LoadAnalogueChannel(objChannelConfigElement, channelIndex);
                        LoadDepthFlowTable(objChannelConfigElement);
                        break;
                    // Only a type of exactly Digital combined with Serial builds an RS485 channel
                    // here.
                    case ChannelType.Digital | ChannelType.Serial:
                        LoadSerialChannel(objChannelConfigElement, channelIndex);
                        break;
                    // Every other type value goes to the digital loader and becomes a
                    // DigitalChannel, while SaveChannelXML writes a DigitalChannel element only
                    // for a type of exactly Digital.
                    default:
                        LoadDigitalChannel(objChannelConfigElement, channelIndex);
                        break;
                }

                // Assigned on every load; an empty string is passed as the default for a missing
                // attribute.
                m_channel.CustomName = GetXMLAttributeString(objChannelConfigElement, "CustomName", "");
                XmlElement elementAlarm;
                // TryGetElement searches all descendants, so this takes the first Alarm in
                // document order. SaveChannelXML appends the channel's own Alarm first, ahead of
                // any Alarm inside a nested ShadowChannel element.
                if (TryGetElement("Alarm", objChannelConfigElement, out elementAlarm))
                {
                    LoadAlarm(elementAlarm, m_channel.Alarm);
                }
                // Runs last, because whether a shadow channel is read depends on the class of the
                // channel created above.
                LoadShadowChannelInformation(objChannelConfigElement);
            }

            return true;
        }

        /// <summary>
        /// Always returns true. BuildLoggingFunctions runs first, so the logging-function list is
        /// refreshed from the channel's current units and log interval on every save.
        /// </summary>
        protected override bool SaveChannelXML(XmlElement objChannelConfigElement)
        {
            BuildLoggingFunctions();

            // Appended even when there is no channel, so an unloaded config still saves an empty
            // Alarm child. Being appended first also puts it ahead of every nested element in
            // document order.
            XmlElement elementAlarm = objChannelConfigElement.AppendChild(XMLDocument.CreateElement("Alarm")) as XmlElement;

            // A config with no channel yet, not loaded, saves nothing of a channel.
            if (m_channel != null)
            {
                // Written as is; LoadChannelXML reads it back with an empty default.
                objChannelConfigElement.SetAttribute("CustomName", m_channel.CustomName);
                // Fills the Alarm element appended above, before any type-specific element is
                // added.
                SaveAlarm(elementAlarm, m_channel.Alarm);
                
                // The three branches compare exact flag values. A channel whose type matches none
                // of them saves no type-specific element, only its name, its alarm and any shadow
                // data.
                if (Channel.Index.ChannelType == (ChannelType.Analogue | ChannelType.Normal))
                {
                    SaveAnalogueChannel(objChannelConfigElement);
                    // The table is written only when it has entries, so with NumberEntries of 0 no
                    // FlowMeasurement element is written for this channel.
                    if ((m_channel as AnalogueChannel).ADDFileCommand.NumberEntries > 0)
                    {
                        SaveDepthFlowTable(objChannelConfigElement);
                    }
                }
                else if (Channel.Index.ChannelType == (ChannelType.Digital | ChannelType.Serial))
                {
                    SaveSerialChannel(objChannelConfigElement);
                }
                else if (Channel.Index.ChannelType == ChannelType.Digital)
                {
                    SaveDigitalChannel(objChannelConfigElement);
                }
                
                // Written after every other child, so the nested ShadowChannel element and
                // everything in it come last in document order. The first-match lookups used on
                // load then reach this channel's own elements before the shadow's.
                SaveShadowChannelInformation(objChannelConfigElement, elementAlarm);
            }
            return true;
        }

        /// <summary>
        /// Writes something only for an ACDCChannel whose ShadowChannel is not null. The shadow is
        /// serialised through the GetXMLData of a temporary DeltaChannelConfig built around it.
        /// elementAlarm only supplies the owner document used to create the new element.
        /// </summary>
        private void SaveShadowChannelInformation(XmlElement objChannelConfigElement, XmlElement elementAlarm)
        {
            if (Channel is ACDCChannel)
            {
                ACDCChannel channel = (ACDCChannel)Channel;
                if (channel.ShadowChannel != null)
                {
                    // The two-argument constructor sets the shadow's ID and logging function, and
                    // for an analogue shadow it subscribes to the description field, which is
                    // undone once the data is written.
                    DeltaChannelConfig shadowChannelConfig = new DeltaChannelConfig((DeltaConfig) LoggerConfig, channel.ShadowChannel);
                    XmlElement elementShadow = elementAlarm.OwnerDocument.CreateElement("ShadowChannel");
                    // The element is filled while still detached and is attached to the channel
                    // element only afterwards.
                    shadowChannelConfig.GetXMLData(elementShadow);
                    // The temporary config stops following the shadow channel's description.
                    if (shadowChannelConfig.IsAnalogue)
                        (shadowChannelConfig.Channel as AnalogueChannel).AnalogueCommand.ChannelDescriptionEnum.ValueChanged -= shadowChannelConfig.ChannelDescriptionEnum_ValueChanged;
                    objChannelConfigElement.AppendChild(elementShadow);
                }
            }
        }

        /// <summary>
        /// Reads a ShadowChannel element only for an ACDCChannel. The nested config uses the
        /// single-argument constructor, so no event subscription is made, and LoadXMLData fills it.
        /// Its Channel is used straight away, so the nested element must load into a channel. The
        /// explicit cast below throws InvalidCastException unless that channel is an ACDCChannel.
        /// </summary>
        private void LoadShadowChannelInformation(XmlElement objChannelConfigElement)
        {
            if (Channel is ACDCChannel)
            {
                ACDCChannel channel = (ACDCChannel)Channel;
                XmlElement elementShadow;                
                if (TryGetElement("ShadowChannel", objChannelConfigElement, out elementShadow))
                {
                    DeltaChannelConfig shadowChannelConfig = new DeltaChannelConfig((DeltaConfig) LoggerConfig);
                    shadowChannelConfig.LoadXMLData(elementShadow);
                    // The shadow flag is set after loading, so it is true whatever the nested
                    // element held; AcceptChanges is then called on that flag.
                    shadowChannelConfig.Channel.Configuration.IsShadowChannel.Value = true;
                    shadowChannelConfig.Channel.Configuration.IsShadowChannel.AcceptChanges();

                    // Replaces the outer channel's shadow with the newly loaded one.
                    channel.ShadowChannel = (ACDCChannel)shadowChannelConfig.Channel;
                }
            }
        }

        /// <summary>
        /// Replaces the logging-function list with a fixed set derived from the channel: three
        /// entries for an analogue channel, four for a digital one. The list is cleared only after
        /// the cast succeeds. With no channel, or with a non-analogue channel that is not a
        /// DigitalChannel, the existing list is kept. Only the Events entry follows the channel's
        /// LogInterval; every other entry uses TWENTYFOUR_HOUR.
        /// </summary>
        internal void BuildLoggingFunctions()
        {
            if (IsAnalogue)
            {
                // IsAnalogue checks the channel type, not the class, so this as-cast can still
                // give null.
                AnalogueChannel channel = Channel as AnalogueChannel;
                if (channel != null)
                {
                    // Cleared before adding, so repeated saves rebuild the same entries from
                    // current values instead of adding to the list.
                    LoggingFunctions.Clear();
                    // Voltage
                    LoggingFunctions.Add(new LoggingFunctionConfig(this)
                    {
                        ReadingsType = ReadingsTypeEnum.Reading,
                        DataUnits = new DataUnitsType(channel.AnalogueCommand.UnitsEnum.Value),
                        DataInterval = TimeIntervalClass.ToTimeSpan(TimeInterval.TWENTYFOUR_HOUR)
                    });
                    // Eng Units
                    LoggingFunctions.Add(new LoggingFunctionConfig(this)
                    {
                        ReadingsType = ReadingsTypeEnum.Events,
                        DataUnits = new DataUnitsType(channel.AnalogueCommand.UnitsEnum.Value),
                        DataInterval = TimeIntervalClass.ToTimeSpan(channel.AnalogueCommand.LogInterval.Value)
                    });
                    // Min max
                    LoggingFunctions.Add(new LoggingFunctionConfig(this)
                    {
                        ReadingsType = ReadingsTypeEnum.MinMax,
                        DataUnits = new DataUnitsType(channel.AnalogueCommand.UnitsEnum.Value),
                        DataInterval = TimeIntervalClass.ToTimeSpan(TimeInterval.TWENTYFOUR_HOUR)
                    });
                }
            }
            else
            {
                // Reached for every non-analogue type, serial included; the list is rebuilt only
                // if the channel is a DigitalChannel.
                DigitalChannel channel = Channel as DigitalChannel;
                if (channel != null)
                {
                    // The digital set adds a Rate entry at 24 hours that, unlike the other three,
                    // sets no DataUnits.
                    LoggingFunctions.Clear();
                    // Pulse Count
                    LoggingFunctions.Add(new LoggingFunctionConfig(this)
                    {
                        ReadingsType = ReadingsTypeEnum.Reading,
                        DataUnits = new DataUnitsType(channel.DigitalCommand.UnitsEnum.Value),
                        DataInterval = TimeIntervalClass.ToTimeSpan(TimeInterval.TWENTYFOUR_HOUR)
                    });
                    // Eng Units
                    LoggingFunctions.Add(new LoggingFunctionConfig(this)
                    {
                        ReadingsType = ReadingsTypeEnum.Events,
                        DataUnits = new DataUnitsType(channel.DigitalCommand.UnitsEnum.Value),
                        DataInterval = TimeIntervalClass.ToTimeSpan(channel.DigitalCommand.LogInterval.Value)
                    });
                    // Min max
                    LoggingFunctions.Add(new LoggingFunctionConfig(this)
                    {
                        ReadingsType = ReadingsTypeEnum.MinMax,
                        DataUnits = new DataUnitsType(channel.DigitalCommand.UnitsEnum.Value),
                        DataInterval = TimeIntervalClass.ToTimeSpan(TimeInterval.TWENTYFOUR_HOUR)
                    });
                    // Rate
                    LoggingFunctions.Add(new LoggingFunctionConfig(this)
                    {
                        ReadingsType = ReadingsTypeEnum.Rate,
                        DataInterval = TimeIntervalClass.ToTimeSpan(TimeInterval.TWENTYFOUR_HOUR)
                    });
                }
            }
        }

        /// <summary>
        /// Adds nothing to the base behaviour and returns the base result unchanged.
        /// </summary>
        public override Type GetLoggingFunctionConfigType()
        {
            return base.GetLoggingFunctionConfigType();
        }

        /// <summary>
        /// Writes 13 alarm-function fields as attributes on the alarm element itself, each through
        /// the field's ToString. LoadAlarmFunction reads the same attribute names back with Parse,
        /// so a name changed here must change there too.
        /// </summary>
        private void SaveAlarmFunction(AlarmFunction alarmFunction, XmlElement elementAlarmFunction)
        {
            elementAlarmFunction.SetAttribute("Enabled", alarmFunction.Enabled.ToString());
            elementAlarmFunction.SetAttribute("SampleInterval", alarmFunction.SampleInterval.ToString());
            elementAlarmFunction.SetAttribute("HighThreshold", alarmFunction.HighThreshold.ToString());
            elementAlarmFunction.SetAttribute("LowThreshold", alarmFunction.LowThreshold.ToString());
            elementAlarmFunction.SetAttribute("Deadband", alarmFunction.Deadband.ToString());
            elementAlarmFunction.SetAttribute("DebounceDelay", alarmFunction.DebounceDelay.ToString());
            elementAlarmFunction.SetAttribute("HighAlarmEnableMask", alarmFunction.HighAlarmEnableMask.ToString());
            elementAlarmFunction.SetAttribute("HighAlarmClearMask", alarmFunction.HighAlarmClearMask.ToString());
            elementAlarmFunction.SetAttribute("LowAlarmEnableMask", alarmFunction.LowAlarmEnableMask.ToString());
            elementAlarmFunction.SetAttribute("LowAlarmClearMask", alarmFunction.LowAlarmClearMask.ToString());
            elementAlarmFunction.SetAttribute("ProfileAlarmFlag", alarmFunction.ProfileAlarmFlag.ToString());
            elementAlarmFunction.SetAttribute("ProfileAlarmWidth", alarmFunction.ProfileAlarmWidth.ToString());
            elementAlarmFunction.SetAttribute("ProfileWidthFlag", alarmFunction.ProfileWidthFlag.ToString());
        }

        #region Save Methods
        /// <summary>
        /// Casts the configuration to DigitalChannelConfiguration and the channel to
        /// DigitalChannel, so it must only run for digital channels. Several attribute names differ
        /// from the field names: SampleInterval is stored as Sample, LogInterval as PulseCountLog,
        /// MinMaxSampleInterval as MinMaxSample, EventLogMinimumPeriod as EventLogMinimum and
        /// PulseIntervalTimingMinimumPeriod as PulseIntervalTimingMinimum. LoadDigitalChannel reads
        /// the same names.
        /// </summary>
        private void SaveDigitalChannel(XmlElement objChannelConfigElement)
        {
            XmlElement elementDigitalChannel = objChannelConfigElement.AppendChild(XMLDocument.CreateElement("DigitalChannel")) as XmlElement;
            elementDigitalChannel.SetAttribute("SensorIndex", ((DigitalChannelConfiguration)m_channel.Configuration).SensorIndex.ToString());
            elementDigitalChannel.SetAttribute("Enabled", ((DigitalChannelConfiguration)m_channel.Configuration).Enabled.ToString());
            elementDigitalChannel.SetAttribute("MessagingEnabled", ((DigitalChannelConfiguration)m_channel.Configuration).MessagingEnabled.ToString());
            elementDigitalChannel.SetAttribute("SensorType", ((DigitalChannelConfiguration)m_channel.Configuration).SensorType.ToString());
            elementDigitalChannel.SetAttribute("ContinuousPower", ((DigitalChannelConfiguration)m_channel.Configuration).ContinuousPower.ToString());
            elementDigitalChannel.SetAttribute("VoltageDoubler", ((DigitalChannelConfiguration)m_channel.Configuration).VoltageDoubler.ToString());
            elementDigitalChannel.SetAttribute("CombinePulseCounts", ((DigitalChannelConfiguration)m_channel.Configuration).CombinePulseCounts.ToString());
            
            elementDigitalChannel.SetAttribute("Sample", ((DigitalChannelConfiguration)m_channel.Configuration).SampleInterval.ToString());
            elementDigitalChannel.SetAttribute("PulseCountLog", ((DigitalChannelConfiguration)m_channel.Configuration).LogInterval.ToString());
            elementDigitalChannel.SetAttribute("MinMaxSample", ((DigitalChannelConfiguration)m_channel.Configuration).MinMaxSampleInterval.ToString());
            elementDigitalChannel.SetAttribute("EventLogMinimum", ((DigitalChannelConfiguration)m_channel.Configuration).EventLogMinimumPeriod.ToString());
            elementDigitalChannel.SetAttribute("PulseIntervalTimingMinimum", ((DigitalChannelConfiguration)m_channel.Configuration).PulseIntervalTimingMinimumPeriod.ToString());
            elementDigitalChannel.SetAttribute("FCALA", ((DigitalChannelConfiguration)m_channel.Configuration).FCALA.ToString());
            elementDigitalChannel.SetAttribute("FCALB", ((DigitalChannelConfiguration)m_channel.Configuration).FCALB.ToString());
            elementDigitalChannel.SetAttribute("RateLoggingEnum", ((DigitalChannelConfiguration)m_channel.Configuration).RateLoggingEnum.ToString());

            elementDigitalChannel.SetAttribute("UnitsEnum", ((DigitalChannelConfiguration)m_channel.Configuration).UnitsEnum.ToString());

            elementDigitalChannel.SetAttribute("SMSMessageType", ((DigitalChannelConfiguration)m_channel.Configuration).SMSMessageType.ToString());
            elementDigitalChannel.SetAttribute("SMSDataInterval", ((DigitalChannelConfiguration)m_channel.Configuration).SMSDataInterval.ToString());
            elementDigitalChannel.SetAttribute("ChannelDescriptionEnum", ((DigitalChannelConfiguration)m_channel.Configuration).ChannelDescriptionEnum.ToString());

            // The FlashFire child holds the width plus eight periods, Period0 to Period7, which
            // LoadDigitalChannel reads back by the same names.
            XmlElement elementFlashFireRange = elementDigitalChannel.AppendChild(XMLDocument.CreateElement("FlashFire")) as XmlElement;
            elementFlashFireRange.SetAttribute("Width", ((DigitalChannelConfiguration)m_channel.Configuration).FlashFireWidth.ToString());
            elementFlashFireRange.SetAttribute("Period0", ((DigitalChannelConfiguration)m_channel.Configuration).FlashFire0.ToString());
            elementFlashFireRange.SetAttribute("Period1", ((DigitalChannelConfiguration)m_channel.Configuration).FlashFire1.ToString());
            elementFlashFireRange.SetAttribute("Period2", ((DigitalChannelConfiguration)m_channel.Configuration).FlashFire2.ToString());
            elementFlashFireRange.SetAttribute("Period3", ((DigitalChannelConfiguration)m_channel.Configuration).FlashFire3.ToString());
            elementFlashFireRange.SetAttribute("Period4", ((DigitalChannelConfiguration)m_channel.Configuration).FlashFire4.ToString());
            elementFlashFireRange.SetAttribute("Period5", ((DigitalChannelConfiguration)m_channel.Configuration).FlashFire5.ToString());
            elementFlashFireRange.SetAttribute("Period6", ((DigitalChannelConfiguration)m_channel.Configuration).FlashFire6.ToString());
            elementFlashFireRange.SetAttribute("Period7", ((DigitalChannelConfiguration)m_channel.Configuration).FlashFire7.ToString());

            // Holds the totaliser values for sub-channels A and B, with their fractional parts,
            // calibration and volume units.
            XmlElement elementTotaliser = elementDigitalChannel.AppendChild(XMLDocument.CreateElement("Totaliser")) as XmlElement;
            elementTotaliser.SetAttribute("CurrentValueA", ((DigitalChannel)m_channel).Totaliser.CurrentValueA.ToString());
            elementTotaliser.SetAttribute("FractionalA", ((DigitalChannel)m_channel).Totaliser.FractionalA.ToString());
            elementTotaliser.SetAttribute("TCALA", ((DigitalChannel)m_channel).Totaliser.TCALA.ToString());

            elementTotaliser.SetAttribute("CurrentValueB", ((DigitalChannel)m_channel).Totaliser.CurrentValueB.ToString());
            elementTotaliser.SetAttribute("FractionalB", ((DigitalChannel)m_channel).Totaliser.FractionalB.ToString());
            elementTotaliser.SetAttribute("TCALB", ((DigitalChannel)m_channel).Totaliser.TCALB.ToString());

            elementTotaliser.SetAttribute("VolumeUnitsA", ((DigitalChannel)m_channel).Totaliser.VolumeUnitsA.ToString());
            elementTotaliser.SetAttribute("VolumeUnitsB", ((DigitalChannel)m_channel).Totaliser.VolumeUnitsB.ToString());

            // Both event configurations use the same element name, so only their order tells them
            // apart: the loader gives the first one to sub-channel A and the second to B.
            XmlElement elementEventConfigurationA = elementDigitalChannel.AppendChild(XMLDocument.CreateElement("EventConfiguration")) as XmlElement;
            SaveEventConfiguration(elementEventConfigurationA, ((DigitalChannel)m_channel).EventConfigSubChannelA);
            XmlElement elementEventConfigurationB = elementDigitalChannel.AppendChild(XMLDocument.CreateElement("EventConfiguration")) as XmlElement;
            SaveEventConfiguration(elementEventConfigurationB, ((DigitalChannel)m_channel).EventConfigSubChannelB);

            // Uses the same layout as the channel alarm. Its element name differs, so the
            // channel's Alarm lookup does not pick it up.
            XmlElement elementSubAlarm = elementDigitalChannel.AppendChild(XMLDocument.CreateElement("SubAlarm")) as XmlElement;
            SaveAlarm(elementSubAlarm, ((DigitalChannel)m_channel).SubAlarm);

            // A and B get separate element names here, unlike the event configurations above, so
            // their order does not matter on load.
            XmlElement elementExtendedEventConfigurationA = elementDigitalChannel.AppendChild(XMLDocument.CreateElement("ExtendedEventLoggingA")) as XmlElement;
            SaveExtendedEventLogging(elementExtendedEventConfigurationA, ((DigitalChannel)m_channel).ExtendedEventConfigurationA);
            XmlElement elementExtendedEventConfigurationB = elementDigitalChannel.AppendChild(XMLDocument.CreateElement("ExtendedEventLoggingB")) as XmlElement;
            SaveExtendedEventLogging(elementExtendedEventConfigurationB, ((DigitalChannel)m_channel).ExtendedEventConfigurationB);
        }

        /// <summary>
        /// Writes four attributes. LoadEventConfiguration does not read SubChannel back, so a
        /// loaded event configuration keeps the index the DigitalChannel gave it.
        /// </summary>
        private void SaveEventConfiguration(XmlElement eventConfigElement, EventConfiguration eventConfig)
        {
            eventConfigElement.SetAttribute("SubChannel", eventConfig.ChannelIndex.ToString());
            eventConfigElement.SetAttribute("EventType", eventConfig.EventType.ToString());
            eventConfigElement.SetAttribute("Value", eventConfig.EventValue.ToString());
            eventConfigElement.SetAttribute("ActiveOnHigh", eventConfig.IsActiveOnHigh.ToString());
        }

        /// <summary>
        /// A missing attribute hands an empty string to the field's Parse.
        /// </summary>
        private void LoadEventConfiguration(XmlElement eventConfigSourceElement, EventConfiguration eventConfig)
        {
            eventConfig.EventType.Parse(GetXMLAttributeString(eventConfigSourceElement, "EventType", ""));
            eventConfig.EventValue.Parse(GetXMLAttributeString(eventConfigSourceElement, "Value", ""));
            eventConfig.IsActiveOnHigh.Parse(GetXMLAttributeString(eventConfigSourceElement, "ActiveOnHigh", ""));
        }

        /// <summary>
        /// Casts the configuration to DopplerSensorCommand and the channel to RS485Channel, the
        /// types LoadSerialChannel creates. Four children follow: Flow, Depth, Temperature and
        /// Velocity. Only Flow has the pipe and sensor-offset attributes, and Temperature has no
        /// CAL attribute.
        /// </summary>
        private void SaveSerialChannel(XmlElement objChannelConfigElement)
        {
            XmlElement elementSerialChannel = objChannelConfigElement.AppendChild(XMLDocument.CreateElement("SerialChannel")) as XmlElement;
            elementSerialChannel.SetAttribute("Enabled", ((DopplerSensorCommand)m_channel.Configuration).Enabled.ToString());
            elementSerialChannel.SetAttribute("MessagingEnabled", ((DopplerSensorCommand)m_channel.Configuration).MessagingEnabled.ToString());
            elementSerialChannel.SetAttribute("SensorType", ((DopplerSensorCommand)m_channel.Configuration).SensorType.ToString());
            elementSerialChannel.SetAttribute("DepthSourceFlag", ((DopplerSensorCommand)m_channel.Configuration).DepthSourceFlag.ToString());
            elementSerialChannel.SetAttribute("DepthDataChannel", ((DopplerSensorCommand)m_channel.Configuration).DepthDataChannel.ToString());
            elementSerialChannel.SetAttribute("LogInterval", ((DopplerSensorCommand)m_channel.Configuration).LogInterval.ToString());
            elementSerialChannel.SetAttribute("MinMaxSampleInterval", ((DopplerSensorCommand)m_channel.Configuration).MinMaxSampleInterval.ToString());
            elementSerialChannel.SetAttribute("SMSDataInterval", ((DopplerSensorCommand)m_channel.Configuration).SMSDataInterval.ToString());

            XmlElement elementChannelFlow = elementSerialChannel.AppendChild(XMLDocument.CreateElement("Flow")) as XmlElement;
            elementChannelFlow.SetAttribute("LoggingEnable", ((RS485Channel)m_channel).FlowCommand.LoggingEnable.ToString());
            elementChannelFlow.SetAttribute("MessagingEnabled", ((RS485Channel)m_channel).FlowCommand.MessagingEnabled.ToString());
            elementChannelFlow.SetAttribute("PipeAreaSource", ((RS485Channel)m_channel).FlowCommand.PipeAreaSource.ToString());
            elementChannelFlow.SetAttribute("PipeDiameter", ((RS485Channel)m_channel).FlowCommand.PipeDiameter.ToString());
            elementChannelFlow.SetAttribute("SensorOffset", ((RS485Channel)m_channel).FlowCommand.SensorOffset.ToString());
            elementChannelFlow.SetAttribute("SMSMessageType", ((RS485Channel)m_channel).FlowCommand.SMSMessageType.ToString());
            elementChannelFlow.SetAttribute("CAL", ((RS485Channel)m_channel).FlowCommand.CAL.ToString());
            elementChannelFlow.SetAttribute("ChannelDescriptionEnum", ((RS485Channel)m_channel).FlowCommand.ChannelDescriptionEnum.ToString());
            elementChannelFlow.SetAttribute("UnitsEnum", ((RS485Channel)m_channel).FlowCommand.UnitsEnum.ToString());
            
            XmlElement elementChannelDepth = elementSerialChannel.AppendChild(XMLDocument.CreateElement("Depth")) as XmlElement;
            elementChannelDepth.SetAttribute("LoggingEnable", ((RS485Channel)m_channel).DepthCommand.LoggingEnable.ToString());
            elementChannelDepth.SetAttribute("MessagingEnabled", ((RS485Channel)m_channel).DepthCommand.MessagingEnabled.ToString());
            elementChannelDepth.SetAttribute("SMSMessageType", ((RS485Channel)m_channel).DepthCommand.SMSMessageType.ToString());
            elementChannelDepth.SetAttribute("CAL", ((RS485Channel)m_channel).DepthCommand.CAL.ToString());
            elementChannelDepth.SetAttribute("ChannelDescriptionEnum", ((RS485Channel)m_channel).DepthCommand.ChannelDescriptionEnum.ToString());
            elementChannelDepth.SetAttribute("UnitsEnum", ((RS485Channel)m_channel).DepthCommand.UnitsEnum.ToString());

            XmlElement elementChannelTemperature = elementSerialChannel.AppendChild(XMLDocument.CreateElement("Temperature")) as XmlElement;
            elementChannelTemperature.SetAttribute("LoggingEnable", ((RS485Channel)m_channel).TemperatureCommand.LoggingEnable.ToString());
            elementChannelTemperature.SetAttribute("MessagingEnabled", ((RS485Channel)m_channel).TemperatureCommand.MessagingEnabled.ToString());
            elementChannelTemperature.SetAttribute("SMSMessageType", ((RS485Channel)m_channel).TemperatureCommand.SMSMessageType.ToString());
            elementChannelTemperature.SetAttribute("ChannelDescriptionEnum", ((RS485Channel)m_channel).TemperatureCommand.ChannelDescriptionEnum.ToString());
            elementChannelTemperature.SetAttribute("UnitsEnum", ((RS485Channel)m_channel).TemperatureCommand.UnitsEnum.ToString());

            XmlElement elementChannelVelocity = elementSerialChannel.AppendChild(XMLDocument.CreateElement("Velocity")) as XmlElement;
            elementChannelVelocity.SetAttribute("LoggingEnable", ((RS485Channel)m_channel).VelocityCommand.LoggingEnable.ToString());
            elementChannelVelocity.SetAttribute("MessagingEnabled", ((RS485Channel)m_channel).VelocityCommand.MessagingEnabled.ToString());
            elementChannelVelocity.SetAttribute("SMSMessageType", ((RS485Channel)m_channel).VelocityCommand.SMSMessageType.ToString());
            elementChannelVelocity.SetAttribute("CAL", ((RS485Channel)m_channel).VelocityCommand.CAL.ToString());
            elementChannelVelocity.SetAttribute("ChannelDescriptionEnum", ((RS485Channel)m_channel).VelocityCommand.ChannelDescriptionEnum.ToString());
            elementChannelVelocity.SetAttribute("UnitsEnum", ((RS485Channel)m_channel).VelocityCommand.UnitsEnum.ToString());
        }

        /// <summary>
        /// Entries is written as a single string and read back unchanged. The depths are written
        /// with ToString and read with Single.Parse, both of which use the current culture.
        /// ShowConversion is taken from ADDCommand rather than ADDFileCommand.
        /// </summary>
        private void SaveDepthFlowTable(XmlElement objChannelConfigElement)
        {
            XmlElement elementDepthFlowTable = objChannelConfigElement.AppendChild(XMLDocument.CreateElement("FlowMeasurement")) as XmlElement;
            elementDepthFlowTable.SetAttribute("MinimumDepth", ((AnalogueChannel)m_channel).ADDFileCommand.MinimumDepth.ToString());
            elementDepthFlowTable.SetAttribute("MaximumDepth", ((AnalogueChannel)m_channel).ADDFileCommand.MaximumDepth.ToString());
            elementDepthFlowTable.SetAttribute("NumberEntries", ((AnalogueChannel)m_channel).ADDFileCommand.NumberEntries.ToString());
            elementDepthFlowTable.SetAttribute("Entries", ((AnalogueChannel)m_channel).ADDFileCommand.Entries.ToString());
            elementDepthFlowTable.SetAttribute("ShowConversion", ((AnalogueChannel)m_channel).ADDCommand.DerivedDataCalculationEnabled.Value.ToString());
        }

        /// <summary>
        /// Casts the configuration to AnalogueChannelConfiguration. MinMaxSampleInterval is stored
        /// under the name MinMaxInterval, which LoadAnalogueChannel also uses.
        /// </summary>
        private void SaveAnalogueChannel(XmlElement objChannelConfigElement)
        {
            // The channel element carries the AnalogueType too, as LoadAnalogueChannel builds the
            // channel from it.
            objChannelConfigElement.SetAttribute("AnalogueType", ((AnalogueChannel)m_channel).AnalogueType.ToString());
            XmlElement elementAnalogueChannel = objChannelConfigElement.AppendChild(XMLDocument.CreateElement("AnalogueChannel")) as XmlElement;
            // The sub-element repeats AnalogueType, and the loader parses it into the channel
            // again after building the channel.
            elementAnalogueChannel.SetAttribute("AnalogueType", ((AnalogueChannel)m_channel).AnalogueType.ToString());
            elementAnalogueChannel.SetAttribute("Enabled", ((AnalogueChannelConfiguration)m_channel.Configuration).Enabled.ToString());
            elementAnalogueChannel.SetAttribute("MessagingEnabled", ((AnalogueChannelConfiguration)m_channel.Configuration).MessagingEnabled.ToString());
            elementAnalogueChannel.SetAttribute("SensorIndex", ((AnalogueChannelConfiguration)m_channel.Configuration).SensorIndex.ToString());
            elementAnalogueChannel.SetAttribute("SensorType", ((AnalogueChannelConfiguration)m_channel.Configuration).SensorType.ToString());
            elementAnalogueChannel.SetAttribute("SupplyPower", ((AnalogueChannelConfiguration)m_channel.Configuration).SupplyPower.ToString());
            elementAnalogueChannel.SetAttribute("SampleInterval", ((AnalogueChannelConfiguration)m_channel.Configuration).SampleInterval.ToString());
            elementAnalogueChannel.SetAttribute("LogInterval", ((AnalogueChannelConfiguration)m_channel.Configuration).LogInterval.ToString());
            elementAnalogueChannel.SetAttribute("MinMaxInterval", ((AnalogueChannelConfiguration)m_channel.Configuration).MinMaxSampleInterval.ToString());
            elementAnalogueChannel.SetAttribute("UserOffset", ((AnalogueChannelConfiguration)m_channel.Configuration).UserOffset.ToString());
            elementAnalogueChannel.SetAttribute("AutoCalOffset", ((AnalogueChannelConfiguration)m_channel.Configuration).AutoCalOffset.ToString());
            elementAnalogueChannel.SetAttribute("ParameterE0", ((AnalogueChannelConfiguration)m_channel.Configuration).ParameterE0.ToString());
            elementAnalogueChannel.SetAttribute("ParameterE1", ((AnalogueChannelConfiguration)m_channel.Configuration).ParameterE1.ToString());
            elementAnalogueChannel.SetAttribute("ParameterP0", ((AnalogueChannelConfiguration)m_channel.Configuration).ParameterP0.ToString());
            elementAnalogueChannel.SetAttribute("ParameterP1", ((AnalogueChannelConfiguration)m_channel.Configuration).ParameterP1.ToString());
            elementAnalogueChannel.SetAttribute("UnitsEnum", ((AnalogueChannelConfiguration)m_channel.Configuration).UnitsEnum.ToString());
            elementAnalogueChannel.SetAttribute("SMSMessageType", ((AnalogueChannelConfiguration)m_channel.Configuration).SMSMessageType.ToString());
            elementAnalogueChannel.SetAttribute("SMSDataInterval", ((AnalogueChannelConfiguration)m_channel.Configuration).SMSDataInterval.ToString());
            elementAnalogueChannel.SetAttribute("ChannelDescriptionEnum", ((AnalogueChannelConfiguration)m_channel.Configuration).ChannelDescriptionEnum.ToString());
        }

        #endregion

        #region Load Methods
        /// <summary>
        /// A new RS485Channel is built from the parsed index even when no SerialChannel element
        /// exists, and it then keeps its constructed settings. Each of the four command children is
        /// optional and read on its own.
        /// </summary>
        private void LoadSerialChannel(XmlElement objChannelConfigElement, ChannelIndex index)
        {
            // XmlNodeList's indexer gives null for an index past the end, so an absent element
            // gives null here rather than an exception. The search covers all descendants.
            XmlElement elementSerial = objChannelConfigElement.GetElementsByTagName("SerialChannel")[0] as XmlElement;

            // Created before the null check, so m_channel is replaced on every load.
            m_channel = new RS485Channel(index);

            // Without a SerialChannel element, none of the attributes below and none of the four
            // command children are read.
            if (elementSerial != null)
            {
                ((DopplerSensorCommand) m_channel.Configuration).Enabled.Parse(GetXMLAttributeString(elementSerial, "Enabled", string.Empty));
                ((DopplerSensorCommand) m_channel.Configuration).MessagingEnabled.Parse(GetXMLAttributeString(elementSerial, "MessagingEnabled", string.Empty));
                ((DopplerSensorCommand) m_channel.Configuration).SensorType.Parse(GetXMLAttributeString(elementSerial, "SensorType", string.Empty));
                ((DopplerSensorCommand) m_channel.Configuration).DepthSourceFlag.Parse(GetXMLAttributeString(elementSerial, "DepthSourceFlag", string.Empty));
                ((DopplerSensorCommand) m_channel.Configuration).DepthDataChannel.Parse(GetXMLAttributeString(elementSerial, "DepthDataChannel", string.Empty));
                ((DopplerSensorCommand) m_channel.Configuration).LogInterval.Parse(GetXMLAttributeString(elementSerial, "LogInterval", string.Empty));
                ((DopplerSensorCommand) m_channel.Configuration).MinMaxSampleInterval.Parse(GetXMLAttributeString(elementSerial, "MinMaxSampleInterval", string.Empty));
                ((DopplerSensorCommand) m_channel.Configuration).SMSDataInterval.Parse(GetXMLAttributeString(elementSerial, "SMSDataInterval", string.Empty));

                // Searched only within the SerialChannel element; a missing Flow element leaves
                // the flow command as constructed.
                XmlElement elementChannelFlow = elementSerial.GetElementsByTagName("Flow")[0] as XmlElement;
                if (elementChannelFlow != null)
                {
                    ((RS485Channel)m_channel).FlowCommand.LoggingEnable.Parse( GetXMLAttributeString(elementChannelFlow, "LoggingEnable", string.Empty));
                    ((RS485Channel)m_channel).FlowCommand.MessagingEnabled.Parse( GetXMLAttributeString(elementChannelFlow, "MessagingEnabled", string.Empty));
                    ((RS485Channel)m_channel).FlowCommand.PipeAreaSource.Parse( GetXMLAttributeString(elementChannelFlow, "PipeAreaSource", string.Empty));
                    ((RS485Channel)m_channel).FlowCommand.PipeDiameter.Parse( GetXMLAttributeString(elementChannelFlow, "PipeDiameter", string.Empty));
                    ((RS485Channel)m_channel).FlowCommand.SensorOffset.Parse( GetXMLAttributeString(elementChannelFlow, "SensorOffset", string.Empty));
                    ((RS485Channel)m_channel).FlowCommand.SMSMessageType.Parse( GetXMLAttributeString(elementChannelFlow, "SMSMessageType", string.Empty));
                    ((RS485Channel)m_channel).FlowCommand.CAL.Parse( GetXMLAttributeString(elementChannelFlow, "CAL", string.Empty));
                    ((RS485Channel)m_channel).FlowCommand.ChannelDescriptionEnum.Parse( GetXMLAttributeString(elementChannelFlow, "ChannelDescriptionEnum", string.Empty));
                    ((RS485Channel)m_channel).FlowCommand.UnitsEnum.Parse( GetXMLAttributeString(elementChannelFlow, "UnitsEnum", string.Empty));
                }

                // Depth, like Temperature and Velocity below, is optional, and its attribute names
                // match those written by SaveSerialChannel.
                XmlElement elementChannelDepth = elementSerial.GetElementsByTagName("Depth")[0] as XmlElement;
                if (elementChannelDepth != null)
                {
                    ((RS485Channel)m_channel).DepthCommand.LoggingEnable.Parse( GetXMLAttributeString(elementChannelDepth, "LoggingEnable", string.Empty));
                    ((RS485Channel)m_channel).DepthCommand.MessagingEnabled.Parse( GetXMLAttributeString(elementChannelDepth, "MessagingEnabled", string.Empty));
                    ((RS485Channel)m_channel).DepthCommand.SMSMessageType.Parse( GetXMLAttributeString(elementChannelDepth, "SMSMessageType", string.Empty));
                    ((RS485Channel)m_channel).DepthCommand.CAL.Parse( GetXMLAttributeString(elementChannelDepth, "CAL", string.Empty));
                    ((RS485Channel)m_channel).DepthCommand.ChannelDescriptionEnum.Parse( GetXMLAttributeString(elementChannelDepth, "ChannelDescriptionEnum", string.Empty));
                    ((RS485Channel)m_channel).DepthCommand.UnitsEnum.Parse( GetXMLAttributeString(elementChannelDepth, "UnitsEnum", string.Empty));
                }

                XmlElement elementChannelTemperature = elementSerial.GetElementsByTagName("Temperature")[0] as XmlElement;
                if (elementChannelTemperature != null)
                {
                    ((RS485Channel)m_channel).TemperatureCommand.LoggingEnable.Parse( GetXMLAttributeString(elementChannelTemperature, "LoggingEnable", string.Empty));
                    ((RS485Channel)m_channel).TemperatureCommand.MessagingEnabled.Parse( GetXMLAttributeString(elementChannelTemperature, "MessagingEnabled", string.Empty));
                    ((RS485Channel)m_channel).TemperatureCommand.SMSMessageType.Parse( GetXMLAttributeString(elementChannelTemperature, "SMSMessageType", string.Empty));
                    ((RS485Channel)m_channel).TemperatureCommand.ChannelDescriptionEnum.Parse( GetXMLAttributeString(elementChannelTemperature, "ChannelDescriptionEnum", string.Empty));
                    ((RS485Channel)m_channel).TemperatureCommand.UnitsEnum.Parse( GetXMLAttributeString(elementChannelTemperature, "UnitsEnum", string.Empty));
                }

                XmlElement elementChannelVelocity = elementSerial.GetElementsByTagName("Velocity")[0] as XmlElement;
                if (elementChannelVelocity != null)
                {
                    ((RS485Channel)m_channel).VelocityCommand.LoggingEnable.Parse( GetXMLAttributeString(elementChannelVelocity, "LoggingEnable", string.Empty));
                    ((RS485Channel)m_channel).VelocityCommand.MessagingEnabled.Parse( GetXMLAttributeString(elementChannelVelocity, "MessagingEnabled", string.Empty));
                    ((RS485Channel)m_channel).VelocityCommand.SMSMessageType.Parse( GetXMLAttributeString(elementChannelVelocity, "SMSMessageType", string.Empty));
                    ((RS485Channel)m_channel).VelocityCommand.CAL.Parse( GetXMLAttributeString(elementChannelVelocity, "CAL", string.Empty));
                    ((RS485Channel)m_channel).VelocityCommand.ChannelDescriptionEnum.Parse( GetXMLAttributeString(elementChannelVelocity, "ChannelDescriptionEnum", string.Empty));
                    ((RS485Channel)m_channel).VelocityCommand.UnitsEnum.Parse( GetXMLAttributeString(elementChannelVelocity, "UnitsEnum", string.Empty));
                }
            }
        }

        /// <summary>
        /// Each attribute is optional and applied only if present. Every exception is swallowed, so
        /// a value that fails to parse as Single, Int32 or Boolean stops the method at that point.
        /// Attributes read before it keep their new values, later ones are not read, and
        /// LoadChannelXML goes on as normal.
        /// </summary>
        private void LoadDepthFlowTable(XmlElement objChannelConfigElement)
        {
            try
            {
                XmlElement elementDepthFlowTable = objChannelConfigElement.GetElementsByTagName("FlowMeasurement")[0] as XmlElement;

                if (elementDepthFlowTable != null)
                {
                    // Called right after LoadAnalogueChannel, so m_channel is an AnalogueChannel
                    // and these as-casts do not give null.
                    if (elementDepthFlowTable.HasAttribute("MinimumDepth"))
                    {
                        (m_channel as AnalogueChannel).ADDFileCommand.MinimumDepth = Single.Parse(elementDepthFlowTable.GetAttribute("MinimumDepth"));
                    }

                    if (elementDepthFlowTable.HasAttribute("MaximumDepth"))
                    {
                        (m_channel as AnalogueChannel).ADDFileCommand.MaximumDepth = Single.Parse(elementDepthFlowTable.GetAttribute("MaximumDepth"));
                    }

                    if (elementDepthFlowTable.HasAttribute("NumberEntries"))
                    {
                        (m_channel as AnalogueChannel).ADDFileCommand.NumberEntries = Int32.Parse(elementDepthFlowTable.GetAttribute("NumberEntries"));
                    }

                    if (elementDepthFlowTable.HasAttribute("Entries"))
                    {
                        (m_channel as AnalogueChannel).ADDFileCommand.Entries = elementDepthFlowTable.GetAttribute("Entries");
                    }

                    // Boolean.Parse accepts True or False in any letter case; any other text
                    // throws and is caught below.
                    if (elementDepthFlowTable.HasAttribute("ShowConversion"))
                    {
                        (m_channel as AnalogueChannel).ADDCommand.DerivedDataCalculationEnabled.Value = Boolean.Parse(elementDepthFlowTable.GetAttribute("ShowConversion"));
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The channel is built from the AnalogueType attribute on the channel element, not the
        /// sub-element, together with the logger's pressure rating, so LoggerConfig must be a
        /// DeltaConfig. Without that attribute, the descriptor stays as a new
        /// FieldAnalogChannelDescriptor leaves it. The sub-element's fields, AnalogueType included,
        /// are then parsed into the new channel.
        /// </summary>
        private void LoadAnalogueChannel(XmlElement objChannelConfigElement, ChannelIndex index)
        {
            XmlElement elementAnalogue = objChannelConfigElement.GetElementsByTagName("AnalogueChannel")[0] as XmlElement;

            FieldAnalogChannelDescriptor analogueType = new FieldAnalogChannelDescriptor();
            
            // The attribute indexer returns null when the attribute is absent, so the descriptor
            // is parsed only when it is present.
            if (objChannelConfigElement.Attributes["AnalogueType"] != null)
            {
                analogueType.Parse(objChannelConfigElement.Attributes["AnalogueType"].InnerText);
            }
            
            m_channel = new AnalogueChannel(analogueType, index, ((DeltaConfig)LoggerConfig).LoggerInformation.PressureRating.Value);

            // Without an AnalogueChannel element the new channel keeps its constructed settings.
            if (elementAnalogue != null)
            {
                ((AnalogueChannel)m_channel).AnalogueType.Parse( GetXMLAttributeString(elementAnalogue, "AnalogueType", string.Empty));
                ((AnalogueChannelConfiguration)m_channel.Configuration).Enabled.Parse( GetXMLAttributeString(elementAnalogue, "Enabled", string.Empty));
                ((AnalogueChannelConfiguration)m_channel.Configuration).MessagingEnabled.Parse( GetXMLAttributeString(elementAnalogue, "MessagingEnabled", string.Empty));
                ((AnalogueChannelConfiguration)m_channel.Configuration).SensorIndex.Parse( GetXMLAttributeString(elementAnalogue, "SensorIndex", string.Empty));
                ((AnalogueChannelConfiguration)m_channel.Configuration).SensorType.Parse( GetXMLAttributeString(elementAnalogue, "SensorType", string.Empty));
                ((AnalogueChannelConfiguration)m_channel.Configuration).SupplyPower.Parse( GetXMLAttributeString(elementAnalogue, "SupplyPower", string.Empty));
                ((AnalogueChannelConfiguration)m_channel.Configuration).SampleInterval.Parse( GetXMLAttributeString(elementAnalogue, "SampleInterval", string.Empty));
                ((AnalogueChannelConfiguration)m_channel.Configuration).LogInterval.Parse( GetXMLAttributeString(elementAnalogue, "LogInterval", string.Empty));
                ((AnalogueChannelConfiguration)m_channel.Configuration).MinMaxSampleInterval.Parse( GetXMLAttributeString(elementAnalogue, "MinMaxInterval", string.Empty));
                ((AnalogueChannelConfiguration)m_channel.Configuration).UserOffset.Parse( GetXMLAttributeString(elementAnalogue, "UserOffset", string.Empty));
                ((AnalogueChannelConfiguration)m_channel.Configuration).AutoCalOffset.Parse( GetXMLAttributeString(elementAnalogue, "AutoCalOffset", string.Empty));
                ((AnalogueChannelConfiguration)m_channel.Configuration).ParameterE0.Parse( GetXMLAttributeString(elementAnalogue, "ParameterE0", string.Empty));
                ((AnalogueChannelConfiguration)m_channel.Configuration).ParameterE1.Parse( GetXMLAttributeString(elementAnalogue, "ParameterE1", string.Empty));
                ((AnalogueChannelConfiguration)m_channel.Configuration).ParameterP0.Parse( GetXMLAttributeString(elementAnalogue, "ParameterP0", string.Empty));
                ((AnalogueChannelConfiguration)m_channel.Configuration).ParameterP1.Parse( GetXMLAttributeString(elementAnalogue, "ParameterP1", string.Empty));
                ((AnalogueChannelConfiguration)m_channel.Configuration).UnitsEnum.Parse( GetXMLAttributeString(elementAnalogue, "UnitsEnum", string.Empty));
                ((AnalogueChannelConfiguration)m_channel.Configuration).SMSDataInterval.Parse( GetXMLAttributeString(elementAnalogue, "SMSDataInterval", string.Empty));
                ((AnalogueChannelConfiguration)m_channel.Configuration).SMSMessageType.Parse( GetXMLAttributeString(elementAnalogue, "SMSMessageType", string.Empty));
                ((AnalogueChannelConfiguration)m_channel.Configuration).ChannelDescriptionEnum.Parse( GetXMLAttributeString(elementAnalogue, "ChannelDescriptionEnum", string.Empty));
            }
        }

        /// <summary>
        /// Builds the channel index with SubChannel.Digital and a false last flag, keeping the
        /// parsed channel number and type. Example: an ID with sub-channel Pulse1, as the
        /// constructor makes, comes back as a DigitalChannel with the same number and type but
        /// sub-channel Digital.
        /// </summary>
        private void LoadDigitalChannel(XmlElement objChannelConfigElement, ChannelIndex index)
        {
            // digital now includes event
            // Create Digital config
            ChannelIndex chIndexDigital = new ChannelIndex(index.ChannelNumber, index.ChannelType, SubChannel.Digital, false);
            
            // Created before the element check, so m_channel is replaced even when no
            // DigitalChannel element exists.
            m_channel = new DigitalChannel(chIndexDigital);
            
            // Takes the first DigitalChannel descendant. A shadow channel's element sits inside
            // ShadowChannel, which is written last, so it comes later in document order.
            XmlElement digitalChannelElement = objChannelConfigElement.GetElementsByTagName("DigitalChannel")[0] as XmlElement;

            // Every setting below, including flash-fire, totaliser, event and alarm data, is read
            // only inside this element; without it the DigitalChannel keeps its constructed state.
            if (digitalChannelElement != null)
            {
                // General Channel Settings
                ((DigitalChannelConfiguration)(m_channel.Configuration)).Enabled.Parse( GetXMLAttributeString(digitalChannelElement, "Enabled", string.Empty));
                ((DigitalChannelConfiguration)(m_channel.Configuration)).MessagingEnabled.Parse(GetXMLAttributeString(digitalChannelElement, "MessagingEnabled", string.Empty));
                ((DigitalChannelConfiguration)(m_channel.Configuration)).SensorIndex.Parse(GetXMLAttributeString(digitalChannelElement, "SensorIndex", string.Empty));
                ((DigitalChannelConfiguration)(m_channel.Configuration)).SensorType.Parse(GetXMLAttributeString(digitalChannelElement, "SensorType", string.Empty));
                ((DigitalChannelConfiguration)(m_channel.Configuration)).ContinuousPower.Parse(GetXMLAttributeString(digitalChannelElement, "ContinuousPower", string.Empty));
                ((DigitalChannelConfiguration)(m_channel.Configuration)).VoltageDoubler.Parse(GetXMLAttributeString(digitalChannelElement, "VoltageDoubler", string.Empty));
                ((DigitalChannelConfiguration)(m_channel.Configuration)).CombinePulseCounts.Parse(GetXMLAttributeString(digitalChannelElement, "CombinePulseCounts", string.Empty));

                ((DigitalChannelConfiguration)(m_channel.Configuration)).SampleInterval.Parse(GetXMLAttributeString(digitalChannelElement, "Sample", string.Empty));
                ((DigitalChannelConfiguration)(m_channel.Configuration)).LogInterval.Parse(GetXMLAttributeString(digitalChannelElement, "PulseCountLog", string.Empty));
                ((DigitalChannelConfiguration)(m_channel.Configuration)).MinMaxSampleInterval.Parse(GetXMLAttributeString(digitalChannelElement, "MinMaxSample", string.Empty));
                ((DigitalChannelConfiguration)(m_channel.Configuration)).EventLogMinimumPeriod.Parse(GetXMLAttributeString(digitalChannelElement, "EventLogMinimum", string.Empty));
                ((DigitalChannelConfiguration)(m_channel.Configuration)).PulseIntervalTimingMinimumPeriod.Parse(GetXMLAttributeString(digitalChannelElement, "PulseIntervalTimingMinimum", string.Empty));
                ((DigitalChannelConfiguration)(m_channel.Configuration)).FCALA.Parse(GetXMLAttributeString(digitalChannelElement, "FCALA", string.Empty));
                ((DigitalChannelConfiguration)(m_channel.Configuration)).FCALB.Parse(GetXMLAttributeString(digitalChannelElement, "FCALB", string.Empty));
                ((DigitalChannelConfiguration)(m_channel.Configuration)).RateLoggingEnum.Parse(GetXMLAttributeString(digitalChannelElement, "RateLoggingEnum", string.Empty));

                ((DigitalChannelConfiguration)(m_channel.Configuration)).UnitsEnum.Parse(GetXMLAttributeString(digitalChannelElement, "UnitsEnum", string.Empty));
                ((DigitalChannelConfiguration)(m_channel.Configuration)).SMSDataInterval.Parse(GetXMLAttributeString(digitalChannelElement, "SMSDataInterval", string.Empty));
                ((DigitalChannelConfiguration)(m_channel.Configuration)).SMSMessageType.Parse(GetXMLAttributeString(digitalChannelElement, "SMSMessageType", string.Empty));
                ((DigitalChannelConfiguration)(m_channel.Configuration)).ChannelDescriptionEnum.Parse(GetXMLAttributeString(digitalChannelElement, "ChannelDescriptionEnum", string.Empty));

                // Flash Fire Range
                XmlElement flashFireElement = digitalChannelElement.GetElementsByTagName("FlashFire")[0] as XmlElement;
                // A missing FlashFire element leaves the width and all eight periods as
                // constructed.
                if (flashFireElement != null)
                {
                    ((DigitalChannelConfiguration)(m_channel.Configuration)).FlashFireWidth.Parse(GetXMLAttributeString(flashFireElement, "Width", string.Empty));
                    ((DigitalChannelConfiguration)(m_channel.Configuration)).FlashFire0.Parse(GetXMLAttributeString(flashFireElement, "Period0", string.Empty));
                    ((DigitalChannelConfiguration)(m_channel.Configuration)).FlashFire1.Parse(GetXMLAttributeString(flashFireElement, "Period1", string.Empty));
                    ((DigitalChannelConfiguration)(m_channel.Configuration)).FlashFire2.Parse(GetXMLAttributeString(flashFireElement, "Period2", string.Empty));
                    ((DigitalChannelConfiguration)(m_channel.Configuration)).FlashFire3.Parse(GetXMLAttributeString(flashFireElement, "Period3", string.Empty));
                    ((DigitalChannelConfiguration)(m_channel.Configuration)).FlashFire4.Parse(GetXMLAttributeString(flashFireElement, "Period4", string.Empty));
                    ((DigitalChannelConfiguration)(m_channel.Configuration)).FlashFire5.Parse(GetXMLAttributeString(flashFireElement, "Period5", string.Empty));
                    ((DigitalChannelConfiguration)(m_channel.Configuration)).FlashFire6.Parse(GetXMLAttributeString(flashFireElement, "Period6", string.Empty));
                    ((DigitalChannelConfiguration)(m_channel.Configuration)).FlashFire7.Parse(GetXMLAttributeString(flashFireElement, "Period7", string.Empty));
                }

                // Totaliser
                XmlElement totaliserElement = digitalChannelElement.GetElementsByTagName("Totaliser")[0] as XmlElement;
                if (totaliserElement != null)
                {
                    ((DigitalChannel)m_channel).Totaliser.CurrentValueA.Parse(GetXMLAttributeString(totaliserElement, "CurrentValueA", string.Empty));
                    ((DigitalChannel)m_channel).Totaliser.FractionalA.Parse(GetXMLAttributeString(totaliserElement, "FractionalA", string.Empty));
                    ((DigitalChannel)m_channel).Totaliser.TCALA.Parse(GetXMLAttributeString(totaliserElement, "TCALA", string.Empty));

                    ((DigitalChannel)m_channel).Totaliser.CurrentValueB.Parse(GetXMLAttributeString(totaliserElement, "CurrentValueB", string.Empty));
                    ((DigitalChannel)m_channel).Totaliser.FractionalB.Parse(GetXMLAttributeString(totaliserElement, "FractionalB", string.Empty));
                    ((DigitalChannel)m_channel).Totaliser.TCALB.Parse(GetXMLAttributeString(totaliserElement, "TCALB", string.Empty));

                    ((DigitalChannel)m_channel).Totaliser.VolumeUnitsA.Parse(GetXMLAttributeString(totaliserElement, "VolumeUnitsA", string.Empty));
                    ((DigitalChannel)m_channel).Totaliser.VolumeUnitsB.Parse(GetXMLAttributeString(totaliserElement, "VolumeUnitsB", string.Empty));
                }

                // Event Configuration...
                XmlNodeList eventConfigurations = digitalChannelElement.GetElementsByTagName("EventConfiguration");
                // Both elements are needed: with fewer than two EventConfiguration descendants,
                // neither sub-channel is loaded. The first in document order goes to A and the
                // second to B, which matches the save order.
                if (eventConfigurations.Count > 1)
                {
                    LoadEventConfiguration(eventConfigurations[0] as XmlElement, ((DigitalChannel)m_channel).EventConfigSubChannelA);
                    LoadEventConfiguration(eventConfigurations[1] as XmlElement, ((DigitalChannel)m_channel).EventConfigSubChannelB);
                }

                XmlElement elementSubAlarm;
                // SubAlarm goes through LoadAlarm, so the same profile and description rules apply
                // as for the channel alarm.
                if (TryGetElement("SubAlarm", digitalChannelElement, out elementSubAlarm))
                {
                    LoadAlarm(elementSubAlarm, ((DigitalChannel)m_channel).SubAlarm);
                }

                XmlElement elementExtendedEventLogging;
                // The A and B elements are optional and loaded separately, reusing one out
                // variable for both lookups.
                if (TryGetElement("ExtendedEventLoggingA", digitalChannelElement, out elementExtendedEventLogging))
                {
                    LoadExtendedEventLogging(elementExtendedEventLogging, ((DigitalChannel) Channel).ExtendedEventConfigurationA);
                }
                if (TryGetElement("ExtendedEventLoggingB", digitalChannelElement, out elementExtendedEventLogging))
                {
                    LoadExtendedEventLogging(elementExtendedEventLogging, ((DigitalChannel) Channel).ExtendedEventConfigurationB);
                }
            }
        }

        /// <summary>
        /// Enum values are written as integers through Convert.ToInt32, and
        /// LoadExtendedEventLogging casts those integers back to the same enum types.
        /// MessagingEnabled is the exception: it uses the field's own ToString and Parse.
        /// </summary>
        private void SaveExtendedEventLogging(XmlElement extendedEventElement, ConfigureEventChannel eventConfig)
        {
            extendedEventElement.SetAttribute("Enabled", eventConfig.Enabled.Value.ToString());
            extendedEventElement.SetAttribute("SensorType", Convert.ToInt32(eventConfig.SensorType.Value).ToString());
            extendedEventElement.SetAttribute("MessagingEnabled", eventConfig.MessagingEnabledFlag.ToString());
            extendedEventElement.SetAttribute("LoggingInterval", Convert.ToInt32(eventConfig.LoggingInterval.Value).ToString());
            extendedEventElement.SetAttribute("MinMaxLoggingInterval", Convert.ToInt32(eventConfig.MinMaxSampleInterval.Value).ToString());
            extendedEventElement.SetAttribute("SMSDataInterval", Convert.ToInt32(eventConfig.SMSDataInterval.Value).ToString());
            extendedEventElement.SetAttribute("Calibration", eventConfig.CalibrationFactor.Value.ToString());
            extendedEventElement.SetAttribute("RateOfLogging", Convert.ToInt32(eventConfig.RateLoggingEnumerator.RateOfLogging).ToString());
            extendedEventElement.SetAttribute("SensorIndex", eventConfig.SensorIndex.Value.ToString());
            extendedEventElement.SetAttribute("SMSMessageType", Convert.ToInt32(eventConfig.SMSMessageType.Value).ToString());
            extendedEventElement.SetAttribute("DataType", Convert.ToInt32(eventConfig.DataType.Value).ToString());
            extendedEventElement.SetAttribute("PerEventUnits", Convert.ToInt32(eventConfig.PerEventUnits.Value).ToString());
            extendedEventElement.SetAttribute("LoggingUnits", Convert.ToInt32(eventConfig.LoggingUnits.Value).ToString());
        }

        /// <summary>
        /// C# casts any integer to an enum without checking it, so a number that no member defines
        /// becomes an undefined enum value rather than an error. Enabled is read with false passed
        /// as its default.
        /// </summary>
        private void LoadExtendedEventLogging(XmlElement extendedEventElement, ConfigureEventChannel eventConfig)
        {
            eventConfig.Enabled.Value = GetXMLAttributeBool(extendedEventElement, "Enabled", false);

            eventConfig.SensorType.Value = (ExtendedEventSensorType)GetXMLAttributeInt(extendedEventElement, "SensorType", string.Empty);

            eventConfig.MessagingEnabledFlag.Parse(GetXMLAttributeString(extendedEventElement, "MessagingEnabled", string.Empty));
            eventConfig.LoggingInterval.Value = (TimeInterval)GetXMLAttributeInt(extendedEventElement, "LoggingInterval", string.Empty);
            eventConfig.MinMaxSampleInterval.Value = (TimeInterval)GetXMLAttributeInt(extendedEventElement, "MinMaxLoggingInterval", string.Empty);
            eventConfig.SMSDataInterval.Value = (TimeInterval)GetXMLAttributeInt(extendedEventElement, "SMSDataInterval", string.Empty);
            // Calibration is a float written with ToString and read back through
            // GetXMLAttributeFloat.
            eventConfig.CalibrationFactor.Value = GetXMLAttributeFloat(extendedEventElement, "Calibration", string.Empty);
            // As in the save, RateOfLogging is set on the enumerator object's property rather than
            // through a field's Value.
            eventConfig.RateLoggingEnumerator.RateOfLogging = (RateLoggingEnum)GetXMLAttributeInt(extendedEventElement, "RateOfLogging", string.Empty);
            // SensorIndex is written from its Value and read back as a byte.
            eventConfig.SensorIndex.Value = GetXMLAttributeByte(extendedEventElement, "SensorIndex", string.Empty);
            eventConfig.SMSMessageType.Value = (MessageTypeCode)GetXMLAttributeInt(extendedEventElement, "SMSMessageType", string.Empty);
            eventConfig.DataType.Value = (LoggingFunctionEnum)GetXMLAttributeInt(extendedEventElement, "DataType", string.Empty);
            eventConfig.PerEventUnits.Value = (DataUnitsEnum)GetXMLAttributeInt(extendedEventElement, "PerEventUnits", string.Empty);
            eventConfig.LoggingUnits.Value = (DataUnitsEnum)GetXMLAttributeInt(extendedEventElement, "LoggingUnits", string.Empty);
        }

        /// <summary>
        /// The alarm-function attributes sit on the alarm element itself. The three profile sets
        /// come from optional child elements. Each description is replaced only when its attribute
        /// exists, so a missing one keeps the alarm's current text.
        /// </summary>
        private void LoadAlarm(XmlElement alarmElement, Alarm alarm)
        {
            LoadAlarmFunction(alarm.AlarmFunction, alarmElement);
            XmlElement elementAlarmProfiles;
            // The out variable is reused for the three profile elements, and each lookup takes the
            // first descendant with its name.
            if (TryGetElement("AlarmProfile", alarmElement, out elementAlarmProfiles))
            {
                LoadAlarmProfiles(alarm.AlarmProfiles, elementAlarmProfiles);
            }

            if (TryGetElement("EnvelopeAlarmHigh", alarmElement, out elementAlarmProfiles))
            {
                LoadAlarmProfiles(alarm.AlarmEnvelopesHigh, elementAlarmProfiles);
            }

            if (TryGetElement("EnvelopeAlarmLow", alarmElement, out elementAlarmProfiles))
            {
                LoadAlarmProfiles(alarm.AlarmEnvelopesLow, elementAlarmProfiles);
            }

            if (alarmElement.HasAttribute("ChannelDescription"))
            {
                alarm.AlarmDescriptions.ChannelDescription = alarmElement.GetAttribute("ChannelDescription");
            }

            if (alarmElement.HasAttribute("HighStateDescription"))
            {
                alarm.AlarmDescriptions.HighStateDescription = alarmElement.GetAttribute("HighStateDescription");
            }

            if (alarmElement.HasAttribute("LowStateDescription"))
            {
                alarm.AlarmDescriptions.LowStateDescription = alarmElement.GetAttribute("LowStateDescription");
            }
        }

        /// <summary>
        /// Writes all three profile elements even when they hold no values, so a file written here
        /// always has every element LoadAlarm looks for.
        /// </summary>
        private void SaveAlarm(XmlElement alarmElement, Alarm alarm)
        {
            SaveAlarmFunction(alarm.AlarmFunction, alarmElement);
            SaveAlarmProfiles(alarm.AlarmProfiles, alarmElement.AppendChild(XMLDocument.CreateElement("AlarmProfile")) as XmlElement);
            SaveAlarmProfiles(alarm.AlarmEnvelopesHigh, alarmElement.AppendChild(XMLDocument.CreateElement("EnvelopeAlarmHigh")) as XmlElement);
            SaveAlarmProfiles(alarm.AlarmEnvelopesLow, alarmElement.AppendChild(XMLDocument.CreateElement("EnvelopeAlarmLow")) as XmlElement);

            alarmElement.SetAttribute("ChannelDescription", alarm.AlarmDescriptions.ChannelDescription);
            alarmElement.SetAttribute("HighStateDescription", alarm.AlarmDescriptions.HighStateDescription);
            alarmElement.SetAttribute("LowStateDescription", alarm.AlarmDescriptions.LowStateDescription);

        }

        /// <summary>
        /// Reads values as one flat sequence across all profiles, with a single counter running
        /// through every profile's fields in order. Example: two profiles of three fields each and
        /// four value elements fill all of the first profile and the first field of the second, and
        /// leave the last two fields untouched. Text that fails Single.TryParse, such as the empty
        /// element saved for a null, leaves the field's current value but still moves the counter
        /// on, so later fields stay aligned.
        /// </summary>
        private void LoadAlarmProfiles(AlarmProfile[] alarmProfiles, XmlElement elementAlarmProfile)
        {
            XmlNodeList alarmProfileValues = elementAlarmProfile.GetElementsByTagName("value");
            int totalProfileCount = 0;
            
            foreach (AlarmProfile profile in alarmProfiles)
            {
                foreach (FieldNullableFloat21 profileValue in profile.ProfileValues)
                {
                    if (totalProfileCount < alarmProfileValues.Count)
                    {
                        XmlElement element = (XmlElement) (alarmProfileValues[totalProfileCount]);
                        float value = 0;
                        // TryParse uses the current culture, as does the float ToString in
                        // SaveAlarmProfiles.
                        if (Single.TryParse(element.InnerText, out value))
                        {
                            // Float21.FromFloat converts the parsed float into the field's value
                            // type; SaveAlarmProfiles casts it back to float when writing.
                            profileValue.Value = Float21.FromFloat(value);
                        }

                        totalProfileCount++;
                    }
                }
            }
        }

        /// <summary>
        /// Writes one value element per field in profile order and leaves it empty when the field
        /// has no value. LoadAlarmProfiles knows which field an element belongs to only by its
        /// position, so an element is written even for a null.
        /// </summary>
        private void SaveAlarmProfiles(AlarmProfile[] alarmProfiles, XmlElement elementAlarmProfile)
        {
            foreach (AlarmProfile profile in alarmProfiles)
            {
                foreach (FieldNullableFloat21 profileValue in profile.ProfileValues)
                {
                    XmlElement element = elementAlarmProfile.AppendChild(XMLDocument.CreateElement("value")) as XmlElement;
                    if (profileValue.Value.HasValue)
                    {
                        element.InnerText = ((float)profileValue.Value.Value).ToString();
                    }
                }
            }
        }
        #endregion
        
        /// <summary>
        /// Reads back the 13 attributes SaveAlarmFunction writes; a missing attribute hands an
        /// empty string to the field's Parse.
        /// </summary>
        private void LoadAlarmFunction(AlarmFunction alarmFunction, XmlElement elementAlarmFunction)
        {
            alarmFunction.Enabled.Parse(GetXMLAttributeString(elementAlarmFunction, "Enabled", string.Empty));
            alarmFunction.SampleInterval.Parse(GetXMLAttributeString(elementAlarmFunction, "SampleInterval", string.Empty));
            alarmFunction.HighThreshold.Parse(GetXMLAttributeString(elementAlarmFunction, "HighThreshold", string.Empty));
            alarmFunction.LowThreshold.Parse(GetXMLAttributeString(elementAlarmFunction, "LowThreshold", string.Empty));
            alarmFunction.Deadband.Parse(GetXMLAttributeString(elementAlarmFunction, "Deadband", string.Empty));
            alarmFunction.DebounceDelay.Parse(GetXMLAttributeString(elementAlarmFunction, "DebounceDelay", string.Empty));
            alarmFunction.HighAlarmEnableMask.Parse(GetXMLAttributeString(elementAlarmFunction, "HighAlarmEnableMask", string.Empty));
            alarmFunction.HighAlarmClearMask.Parse(GetXMLAttributeString(elementAlarmFunction, "HighAlarmClearMask", string.Empty));
            alarmFunction.LowAlarmEnableMask.Parse(GetXMLAttributeString(elementAlarmFunction, "LowAlarmEnableMask", string.Empty));
            alarmFunction.LowAlarmClearMask.Parse(GetXMLAttributeString(elementAlarmFunction, "LowAlarmClearMask", string.Empty));
            alarmFunction.ProfileAlarmFlag.Parse( GetXMLAttributeString(elementAlarmFunction, "ProfileAlarmFlag", string.Empty));
            alarmFunction.ProfileAlarmWidth.Parse( GetXMLAttributeString(elementAlarmFunction, "ProfileAlarmWidth", string.Empty));
            alarmFunction.ProfileWidthFlag.Parse( GetXMLAttributeString(elementAlarmFunction, "ProfileWidthFlag", string.Empty));
        }
        #endregion
        
        /// <summary>
        /// The base handles the message first, and its result is returned unless this method adds
        /// data. Matching is case-insensitive through ToLower, so a null message throws there. For
        /// getreportcontrols on an analogue channel, two entries are appended after anything the
        /// base added, and the result becomes true.
        /// </summary>
        public override bool GetCustomChannelInfo(String strMessage, ref ArrayList arData)
        {
            bool bRetVal = base.GetCustomChannelInfo(strMessage, ref arData);

            switch (strMessage.ToLower())
            {
                case "getreportcontrols":
                    if (IsAnalogue)
                    {
                        // Messaging works for Anlogue only
                        arData.Add(ReportingResources.srSendDataReports);
                        bool? messagingEnabled = ((AnalogueChannelConfiguration)m_channel.Configuration).MessagingEnabled.Value;
                        // A nullable flag gives three outcomes, added after the send-reports
                        // label: true gives Yes, false gives No and no value gives an empty
                        // string.
                        arData.Add(messagingEnabled.HasValue ? (messagingEnabled.Value ? ReportingResources.srYes : ReportingResources.srNo) : string.Empty);
                        bRetVal = true;
                    }
                    break;
            }
            return bRetVal;
        }

        /// <summary>
        /// GetElementsByTagName searches every descendant, not only direct children, so this
        /// returns the first match in document order; element is null whenever false is returned.
        /// </summary>
        private bool TryGetElement(string elementName, XmlElement parentElement, out XmlElement element)
        {
            var elements = parentElement.GetElementsByTagName(elementName);
            if (elements.Count > 0)
            {
                element = elements[0] as XmlElement;
                return true;
            }
            element = null;
            return false;
        }
    }
}
