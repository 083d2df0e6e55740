using DalleRex.CommonData;
using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// The extended event configuration of a digital sub channel (newer loggers): the events are
    /// logged as a data channel of their own, with their sensor, intervals, calibration, rate,
    /// data type and units.
    /// <br />
    /// Syntax: #XEV&lt;index&gt;,&lt;enabled&gt;,&lt;sensor type&gt;,&lt;sensor index&gt;,&lt;messaging&gt;,&lt;SMS type&gt;,
    /// &lt;logging interval&gt;,&lt;min/max interval&gt;,&lt;SMS interval&gt;,&lt;calibration&gt;,&lt;rate&gt;,&lt;data type&gt;,
    /// &lt;logging units&gt;,&lt;per event units&gt;
    /// </summary>
    public class ConfigureEventChannel : ChannelIndexCommand
    {
        /// <summary>Gets whether the event channel is enabled.</summary>
        public FieldFlag Enabled { get { return Fields[0] as FieldFlag; } }

        /// <summary>Gets the type of the event sensor.</summary>
        public Field<ExtendedEventSensorType> SensorType { get { return Fields[1] as Field<ExtendedEventSensorType>; } }

        /// <summary>Gets the index of the sensor profile fitted.</summary>
        public Field<byte> SensorIndex { get { return Fields[2] as Field<byte>; } }

        /// <summary>Gets whether the events are sent in messages.</summary>
        public FieldFlag MessagingEnabledFlag { get { return Fields[3] as FieldFlag; } }

        /// <summary>Gets the type of SMS message the events are sent in.</summary>
        public Field<MessageTypeCode> SMSMessageType { get { return Fields[4] as Field<MessageTypeCode>; } }

        /// <summary>Gets how often the event data is logged.</summary>
        public FieldTimeInterval LoggingInterval { get { return Fields[5] as FieldTimeInterval; } }

        /// <summary>Gets how often the minimum and maximum are sampled.</summary>
        public FieldTimeInterval MinMaxSampleInterval { get { return Fields[6] as FieldTimeInterval; } }

        /// <summary>Gets the interval of the data sent in SMS messages.</summary>
        public FieldTimeInterval SMSDataInterval { get { return Fields[7] as FieldTimeInterval; } }

        /// <summary>Gets the value of one event, in PerEventUnits.</summary>
        public FieldFloat CalibrationFactor { get { return Fields[8] as FieldFloat; } }

        /// <summary>Gets the time base of the logged rate.</summary>
        public FieldRateLogging RateLoggingEnumerator { get { return Fields[9] as FieldRateLogging; } }

        /// <summary>Gets the logging function of the event data.</summary>
        public FieldLoggingFunctionEnum DataType { get { return Fields[10] as FieldLoggingFunctionEnum; } }

        /// <summary>Gets the units the event data is logged in.</summary>
        public FieldUnits LoggingUnits { get { return Fields[11] as FieldUnits; } }

        /// <summary>Gets the units of one event.</summary>
        public FieldUnits PerEventUnits { get { return Fields[12] as FieldUnits; } }

        /// <summary>
        /// Builds the extended event configuration of a sub channel, disabled, using the standard
        /// prefixes "#" and "d".
        /// </summary>
        /// <param name="index">The sub channel configured.</param>
        public ConfigureEventChannel(ChannelIndex index)
            : base("XEV", index, "#", "d")
        {
            // Add order must match the property indexes above.
            Fields.Add(new FieldFlag(false));
            Fields.Add(new Field<ExtendedEventSensorType>());
            Fields.Add(new Field<byte>());
            Fields.Add(new FieldFlag(false));
            Fields.Add(new Field<MessageTypeCode>());
            Fields.Add(new FieldTimeInterval());
            Fields.Add(new FieldTimeInterval());
            Fields.Add(new FieldTimeInterval());
            Fields.Add(new FieldFloat(1));
            Fields.Add(new FieldRateLogging());
            Fields.Add(new FieldLoggingFunctionEnum());
            Fields.Add(new FieldUnits());
            Fields.Add(new FieldUnits());
        }
    }
}

namespace Valmebex.Logger.DeltaSeries.Fields
{
    /// <summary>
    /// A field holding the time base of a logged rate, also reachable as RateOfLogging.
    /// </summary>
    public class FieldRateLogging : Field<RateLoggingEnum>
    {
        /// <summary>Gets or sets the time base of the rate; the same as Value.</summary>
        public RateLoggingEnum RateOfLogging
        {
            get { return Value; }
            set { Value = value; }
        }
    }
}
