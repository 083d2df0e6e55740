using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// Base of the configuration command of one channel. It holds the settings every channel
    /// type shares, as its first fields, in the order of the properties below; each channel type
    /// adds its own fields after them.
    /// </summary>
    public abstract class ChannelConfigCommand : DeltaCommand
    {
        /// <summary>The number of fields this base adds, so the index of a subclass's first field.</summary>
        protected const int CommonFieldCount = 10;

        /// <summary>Gets the number of the channel this command configures.</summary>
        public int Number { get; private set; }

        /// <summary>Gets whether the channel is enabled.</summary>
        public FieldFlag Enabled { get { return Fields[0] as FieldFlag; } }

        /// <summary>Gets whether the channel is the shadow (mains or battery companion) of another channel.</summary>
        public FieldFlag IsShadowChannel { get { return Fields[1] as FieldFlag; } }

        /// <summary>Gets whether the channel's data is sent in messages.</summary>
        public FieldFlag MessagingEnabled { get { return Fields[2] as FieldFlag; } }

        /// <summary>Gets the type of SMS message the channel's data is sent in.</summary>
        public Field<MessageTypeCode> SMSMessageType { get { return Fields[3] as Field<MessageTypeCode>; } }

        /// <summary>Gets how often the channel's data is logged.</summary>
        public FieldTimeInterval LogInterval { get { return Fields[4] as FieldTimeInterval; } }

        /// <summary>Gets how often the sensor is sampled.</summary>
        public FieldTimeInterval SampleInterval { get { return Fields[5] as FieldTimeInterval; } }

        /// <summary>Gets how often the minimum and maximum are sampled.</summary>
        public FieldTimeInterval MinMaxSampleInterval { get { return Fields[6] as FieldTimeInterval; } }

        /// <summary>Gets the interval of the data sent in SMS messages.</summary>
        public FieldTimeInterval SMSDataInterval { get { return Fields[7] as FieldTimeInterval; } }

        /// <summary>Gets the units the channel logs in.</summary>
        public FieldUnits UnitsEnum { get { return Fields[8] as FieldUnits; } }

        /// <summary>Gets what the channel measures (its logging function).</summary>
        public FieldLoggingFunctionEnum ChannelDescriptionEnum { get { return Fields[9] as FieldLoggingFunctionEnum; } }

        /// <summary>
        /// Builds the command with the channel disabled, not a shadow and not messaging.
        /// </summary>
        /// <param name="number">The number of the channel.</param>
        /// <param name="commandPrefix">The command prefix, which names the channel.</param>
        /// <param name="sendPrefix">The send prefix.</param>
        /// <param name="receivePrefix">The receive prefix.</param>
        protected ChannelConfigCommand(int number, string commandPrefix, string sendPrefix, string receivePrefix)
            : base(commandPrefix, sendPrefix, receivePrefix)
        {
            Number = number;
            // Add order must match the property indexes above. The flags start false because the
            // channels read them as bool without a null check.
            Fields.Add(new FieldFlag(false));
            Fields.Add(new FieldFlag(false));
            Fields.Add(new FieldFlag(false));
            Fields.Add(new Field<MessageTypeCode>());
            Fields.Add(new FieldTimeInterval());
            Fields.Add(new FieldTimeInterval());
            Fields.Add(new FieldTimeInterval());
            Fields.Add(new FieldTimeInterval());
            Fields.Add(new FieldUnits());
            Fields.Add(new FieldLoggingFunctionEnum());
        }
    }
}
