using DalleRex.CommonData;
using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries
{
    /// <summary>
    /// A collection of fields that are used to build a specific
    /// Data Channel.  Fields will notify Channel that they've changed
    /// This class only watches the channel of a DeltaLogger.
    /// </summary>
    public class FieldObservingDataChannel : DataChannelBase
    {
        /// <summary>
        /// The datalogger can have units set to Metric or Imperial
        /// </summary>
        private FieldUnits UnitsField { get { return (FieldUnits)this.Fields[0]; } }
        /// <summary>
        /// the datalogger can be configured to log as a continuous stream of info, log
        /// info based on unique events, log sums of a value over an interval, or to
        /// work as a 2 channel flow system
        /// </summary>
        private FieldLoggingFunctionEnum DataTypeField { get { return (FieldLoggingFunctionEnum)this.Fields[1]; } }
        /// <summary>
        /// Packets are bundles of several specified sample intervals combined and sampled
        /// before being recorded to the SD card.
        /// </summary>
        private FieldTimeInterval DataIntervalField { get { return (FieldTimeInterval)this.Fields[2]; } }
        /// <summary>
        /// This is how often a sensor will take a measurement
        /// </summary>
        private FieldTimeInterval SampleIntervalField { get { return (FieldTimeInterval)this.Fields[4]; } }
        /// <summary>
        /// Channels can be enabled, but have their channel not configured for measurement
        /// </summary>
        private FieldFlag EnabledField { get { return (FieldFlag)this.Fields[3]; } }

        /// <summary>
        /// This is how often the logger will combine sample intervals for this channel
        /// into packets, to be recorded to the SD card
        /// </summary>
        public override TimeInterval DataInterval { get { return DataIntervalField.Value; } }
        /// <summary>
        /// This is how often a sensor will take a measurement
        /// </summary>
        public override TimeInterval SampleInterval { get { return SampleIntervalField.Value; } }
        /// <summary>
        /// The position indexers above depend on the add order in the constructor: units 0, data
        /// type 1, data interval 2, enabled 3, sample interval 4.
        /// </summary>
        public override DataUnitsEnum Units { get { return UnitsField.Value; } }
        public override LoggingFunctionEnum DataType { get { return DataTypeField.Value; } }

        /// <summary>
        /// Enabled reads the nullable flag's Value directly, so an unset flag throws rather than
        /// reporting false.
        /// </summary>
        public override bool Enabled { get { return EnabledField.Value.Value; } }

        protected FieldCollection Fields = new FieldCollection();

        public FieldObservingDataChannel(ChannelIndex index, string name, ReadingsTypeEnum readingType, FieldFlag enabledFlag, FieldUnits units, FieldLoggingFunctionEnum dataType, FieldTimeInterval dataInterval, FieldTimeInterval sampleInterval) : base(name, index, readingType) {
            // Order matters: the typed field accessors read by index, so reordering these adds
            // changes which field each property returns.
            Fields.Add(units);
            Fields.Add(dataType);
            Fields.Add(dataInterval);
            Fields.Add(enabledFlag);
            Fields.Add(sampleInterval);

            // Any field change raises this channel's Updated event through NotifyUpdate.
            this.Fields.FieldValueChanged += m_Fields_FieldValueChanged;
        }

        void m_Fields_FieldValueChanged(object sender, FieldValueChangedEventArgs e)
        {
            this.NotifyUpdate();
        }
    }
}
