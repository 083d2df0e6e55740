/*
 * Models one analogue input channel of a logger. It builds an AnalogueChannelConfiguration for the
 * base, plus an AutoCal command, one data channel and two derived-data commands, all keyed on the
 * index's channel number. Parse events from both the configuration and the AutoCal command feed
 * AutoCalOffset, so whichever parsed last sets the offset that bound views see. AutoZero sends the
 * AutoCal command on a thread-pool thread and copies the returned offset into the configuration.
 * Clone builds a fresh channel and copies state by reparsing each command's text, setting the
 * offset last.
 */
using System.Collections.Generic;
using System.Linq;
using Valmebex.Logger.DeltaSeries.Commands;
using Valmebex.Logger.DeltaSeries.Fields;
using DalleRex.CommonData;
using System.Threading;
using System.ComponentModel;
using System;

namespace Valmebex.Logger.DeltaSeries
{
    public class AnalogueChannel : ACDCChannel, System.ICloneable, INotifyPropertyChanged
    {
        #region Fields
        private FieldAnalogChannelDescriptor m_fieldanaloguetype = null;
        private AutoCal m_AutoCal = null;
        /// <summary>
        /// The single data channel returned by GetDataChannels; it is built once in the constructor
        /// from the configuration's fields as they are then.
        /// </summary>
        private DataChannelBase m_DataChannel = null;
        private double m_AutoCalOffset = 0.0D;
        private ADDFileCommand m_ADDFile = null;
        private AnalogueDerivedData m_ADDCommand = null;
        #endregion

        #region Properties
        /// <summary>
        /// The base parent, typed; null when it is not an AnalogueChannel.
        /// </summary>
        public new AnalogueChannel ParentChannel
        {
            get { return base.ParentChannel as AnalogueChannel; }
            set { base.ParentChannel = value; }
        }
        public new AnalogueChannel ShadowChannel
        {
            get
            {
                // The "as" cast yields null when the base shadow channel is not an
                // AnalogueChannel.
                return base.ShadowChannel as AnalogueChannel;
            }
            set
            {
                base.ShadowChannel = value;
            }
        }
        public double AutoCalOffset
        {
            get
            {
                return m_AutoCalOffset;
            }
            // The setter is private and raises change notification; only the two parse handlers
            // and Clone assign it.
            private set
            {
                m_AutoCalOffset = value;
                OnPropertyChanged("AutoCalOffset");
            }
        }

        public FieldAnalogChannelDescriptor AnalogueType
        {
            get { return m_fieldanaloguetype; }
            set { m_fieldanaloguetype = value; }
        }

        public AutoCal AutoCalCommand
        {
            get { return m_AutoCal; }
        }

        /// <summary>
        /// Set once by the constructor and passed on to clones through the constructor.
        /// </summary>
        public int InternalTransducerRating { get; private set; }

        public AnalogueChannelConfiguration AnalogueCommand
        {
            // The constructor hands the base an AnalogueChannelConfiguration, so this cast returns
            // that object.
            get { return this.Configuration as AnalogueChannelConfiguration; }
        }

        /// <summary>
        /// The Analog Derived Data .add file command.
        /// </summary>
        public ADDFileCommand ADDFileCommand { get { return this.m_ADDFile; } }

        /// <summary>
        /// The analog derived data command equation settings.
        /// </summary>
        public AnalogueDerivedData ADDCommand { get { return this.m_ADDCommand; } }

        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the DeltaSeries.AnalogueChannel class
        /// </summary>
        /// <param name="field">The <see cref="DeltaSeries.Fields.FieldAnalogChannelDescriptor"/> that defines this channel.</param>
        /// <param name="index">The channel <see cref="ChannelIndex"/> to which this channel applies.</param>
        public AnalogueChannel(FieldAnalogChannelDescriptor field, ChannelIndex index, int internalRating)
            : base(new AnalogueChannelConfiguration(index.ChannelNumber), index)
        {
            m_fieldanaloguetype = field;
            m_AutoCal = new AutoCal(index.ChannelNumber);
            // Without this subscription, a parsed AutoCal reply would not reach AutoCalOffset.
            m_AutoCal.Parsed += AutoCal_Parsed;
            this.AnalogueCommand.Parsed += AnalogueCommand_Parsed;
            this.InternalTransducerRating = internalRating;
            // This must follow the base constructor, because the descriptions read
            // Configuration.ChannelDescriptionEnum.
            SetAlarmDescriptions();
            // The name is formatted from the channel number, and the configuration's enabled,
            // units, description and interval fields are passed to the data channel.
            m_DataChannel = new FieldObservingDataChannel(Index, string.Format(Resources.String_Channel_Analog, Index.ChannelNumber),
                ReadingsTypeEnum.Raw, Configuration.Enabled, Configuration.UnitsEnum,
                Configuration.ChannelDescriptionEnum, Configuration.LogInterval, Configuration.SampleInterval);

            // .ADD file commands
            m_ADDFile = new ADDFileCommand(index.ChannelNumber);
            m_ADDCommand = new AnalogueDerivedData(index.ChannelNumber);
        }

        /// <summary>
        /// Checks that the logger returned the correct sms text for <see cref="DalleRex.CommonData.LoggingFunctionTypeEnum.ANALOGUE_READING"/>.
        /// If not it will set the correct value.
        /// </summary>
        private void AnalogueCommand_Parsed(object sender, CommandParsedEventArgs e)
        {
            // Only parses of this channel's own configuration copy its AutoCalOffset field into
            // the property.
            if (sender == this.AnalogueCommand)
            {
                this.AutoCalOffset = this.AnalogueCommand.AutoCalOffset.Value;
            }

            // Any SMS type other than reading or status is replaced by GetDefaultSMSType, which
            // gives LoggerFunctionReading. AcceptChanges runs first, so the returned value becomes
            // the accepted state before the default is written over it.
            if (AnalogueCommand.SMSMessageType.Value != MessageTypeCode.LoggerFunctionReading
                && AnalogueCommand.SMSMessageType.Value != MessageTypeCode.LoggerFunctionStatus)                
            {
                AnalogueCommand.SMSMessageType.AcceptChanges();
                AnalogueCommand.SMSMessageType.Value = GetDefaultSMSType();
            }
        }

        #endregion

        #region System.Object Overloads
        public override string ToString()
        {
            // The checks run in order and the first true flag wins. For example, a descriptor that
            // is both generic and current-based formats with the generic string.
            if (AnalogueType.IsGeneric)
            {
                return string.Format(Resources.String_AnalogChannel_Generic, AnalogueCommand.Number);
            }
            else if (AnalogueType.IsInternal)
            {
                return string.Format(Resources.String_AnalogChannel_Internal, AnalogueCommand.Number);
            }
            else if (AnalogueType.HasMilliVolt)
            {
                return string.Format(Resources.String_AnalogChannel_External, AnalogueCommand.Number);
            }
            else if (AnalogueType.HasCurrent)
            {
                return string.Format(Resources.String_AnalogChannel_Current, AnalogueCommand.Number);
            }
            else if (AnalogueType.HasVoltage)
            {
                return string.Format(Resources.String_AnalogChannel_Voltage, AnalogueCommand.Number);
            }
            else
            {
                return base.ToString();
            }
        }
        #endregion

        #region Channel Overloads
        /// <summary>
        /// Performs an Autozero on this channel
        /// </summary>
        public void AutoZero(DeltaLogger logger)
        {
            // Taken before queuing, so the worker sends and reads back this same AutoCal object.
            AutoCal command = this.AutoCalCommand;
            // The work runs on the thread pool, so AutoZero returns before the logger replies and
            // the offset arrives later.
            ThreadPool.UnsafeQueueUserWorkItem(
                (state) =>
                {
                    List<EventReport> er = new List<EventReport>();

                    // The offset is copied into the configuration only when SendCommand returns
                    // true; reports collected in er are passed to ReportErrors either way.
                    if (logger.SendCommand(command, er, null, null))
                    {
                        this.AnalogueCommand.AutoCalOffset.Value = command.AutoCalOffset.Value;
                    }
                    logger.ReportErrors(er);
                }, null);
        }

        public override IEnumerable<DeltaCommand> GetAlarmDescriptionCommands()
        {
            // Refreshed on each call, so the descriptions follow the channel description currently
            // set.
            SetAlarmDescriptions();

            return new DeltaCommand[] { Alarm.AlarmDescriptions };
        }

        public void SetAlarmDescriptions()
        {
            // The channel text comes from the configuration's description enum, and the high and
            // low state texts come from AlarmString.dataalarm.
            this.Alarm.AlarmDescriptions.ChannelDescription = new LoggingFunctionType(Configuration.ChannelDescriptionEnum.Value).ToString();
            this.Alarm.AlarmDescriptions.HighStateDescription = AlarmString.dataalarm.HighStateText;
            this.Alarm.AlarmDescriptions.LowStateDescription = AlarmString.dataalarm.LowStateText;
        }

        protected override MessageTypeCode GetDefaultSMSType()
        {
            return MessageTypeCode.LoggerFunctionReading;
        }
        #endregion

        #region Events
        private void AutoCal_Parsed(object sender, CommandParsedEventArgs e)
        {
            if (sender == m_AutoCal)
            {
                // A parsed AutoCal reply overwrites any offset set earlier by a configuration
                // parse.
                this.AutoCalOffset = m_AutoCal.AutoCalOffset.Value;
            }
        }
        #endregion

        #region ICloneable implementation
        /// <summary>
        ///  Creates a deep copy of this <see cref="DeltaSeries.AnalogueChannel"/> instance.
        /// </summary>
        /// <returns>A deep copy of this <see cref="DeltaSeries.AnalogueChannel"/> instance.</returns>
        public object Clone()
        {
            // A new descriptor is made from the current value, and the constructor creates new
            // AutoCal, configuration and derived-data commands for the clone.
            AnalogueChannel clone = 
                new AnalogueChannel(new FieldAnalogChannelDescriptor(m_fieldanaloguetype.Value), this.ChannelIndex, this.InternalTransducerRating);
            clone.CustomName = this.CustomName;
            // The parent reference is shared with the original, not cloned.
            clone.ParentChannel = this.ParentChannel;
            // Reparsing the text copies AutoCal state and raises the clone's Parsed handler, which
            // sets its AutoCalOffset.
            clone.m_AutoCal.Parse(m_AutoCal.ToString());
            clone.m_ADDFile.CopyFrom(m_ADDFile);
            clone.m_ADDCommand.Parse(m_ADDCommand.ToString());

            // Clone Alarm
            clone.Alarm = (Alarm)this.Alarm.Clone();

            // Clone AnalogueChannelConfiguration
            clone.Configuration.Parse(this.Configuration.ToString());

           // Clone the shadow channel, if set
            if (this.HasShadowChannel)
            {
                // The shadow is cloned recursively, and its parent is then pointed at the new
                // clone rather than the original.
                clone.ShadowChannel = (AnalogueChannel)this.ShadowChannel.Clone();
                clone.ShadowChannel.ParentChannel = clone;
            }
            // Set last, as the parses above each set it from their own command.
            clone.AutoCalOffset = this.AutoCalOffset;

            return clone;
        }
        #endregion

        #region ACDCChannel Overloads
        public override bool GetIsShadowedChannel()
        {
            return AnalogueCommand.IsShadowChannel.Value.Value;
        }

        /// <summary>
        /// The .ADD file command and the derived-data command are appended after all base commands,
        /// so they come last in send order.
        /// </summary>
        public override IEnumerable<DeltaCommand> GetAllCommands()
        {
            // Add the .ADD file and .add file generation commands.
            List<DeltaCommand> commands = new List<DeltaCommand>();
            commands.Add(this.m_ADDFile);
            commands.Add(this.m_ADDCommand);

            return base.GetAllCommands().Concat(commands);
        }

        /// <summary>
        /// The array always holds exactly the one data channel made in the constructor.
        /// </summary>
        public override IEnumerable<DataChannelBase> GetDataChannels()
        {
            return new DataChannelBase[] { this.m_DataChannel };
        }
        
        #endregion
    }
}
