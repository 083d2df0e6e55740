using Valmebex.Logger.DeltaSeries.Fields;
using DalleRex.CommonData;

namespace Valmebex.Logger.DeltaSeries
{
    /// <summary>
    /// Digital channels are the more complex of the Data Channels
    /// and are used in combination with one another to form Analog,
    /// Digital Event, and Flow/Velocity measurement sources.
    /// This object watches the logger object only.
    /// </summary>
    public class DigitalDataChannel : FieldObservingDataChannel
    {
        /// <summary>
        /// Channel is enabled and the channel has been set to a type of measurement setup
        /// </summary>
        public override bool Enabled { get { return base.Enabled && IsConfiguredForMeasurement(); } }

        /// <summary>
        /// The type of sensor this channel is recording for, relative to 
        /// digital sensing.
        /// </summary>
        public FieldDigitalType SensorType { get; set; }
        
        /// <summary>
        /// Constructs a DigitalDataChannel object
        /// </summary>
        /// <param name="index">The index of a sensor</param>
        /// <param name="name">Name of the sensor</param>
        /// <param name="readingType">The sensors readings type, relative to the type of measurement this sensor is taking</param>
        /// <param name="enabledFlag">The sensors enabled flag</param>
        /// <param name="units">The measurement units for this sensor</param>
        /// <param name="dataType">What type of data this sensor is reading</param>
        /// <param name="dataInterval">How often this sensors data is recorded</param>
        /// <param name="sampleInterval">How often this sensor takes a measurement</param>
        /// <param name="sensorType">Digital sensor type</param>
        public DigitalDataChannel(ChannelIndex index, string name, ReadingsTypeEnum readingType, FieldFlag enabledFlag, FieldUnits units,
            FieldLoggingFunctionEnum dataType, FieldTimeInterval dataInterval, FieldTimeInterval sampleInterval,
            FieldDigitalType sensorType) : base(index, name, readingType, enabledFlag, units, dataType, dataInterval, sampleInterval)
        {
            // Added after the five base fields, at index 5, so a change to the digital type also
            // triggers NotifyUpdate.
            this.SensorType = sensorType;
            
            Fields.Add(sensorType);
        }

        /// <summary>
        /// Indicates whether this sensor has any of its properties defined
        /// </summary>
        private bool IsConfiguredForMeasurement()
        {
            var isConfigured = false;
            // Channels whose SubChannel is neither Primary nor Expansion always report not
            // configured.
            switch (this.Index.SubChannel)
            {
                case SubChannel.Primary:
                    //the first result is to read if a physical port is defined to take a sensor
                    //the second is to read if the port is being used to generate a derived channel
                    //through computing the results of two primary channels and an expansion port
                    if (this.Index.IsDerived) {
                        // Derived primary channels count as configured by their A-side digital
                        // event, not by a sensor type.
                        isConfigured = SensorType.DigitalEventsA != EventType.NoDigitalEvent;
                    }
                    else {
                        isConfigured = SensorType.DigitalSensorType != DigitalSensorType.Disabled;
                    }
                    break;
                case SubChannel.Expansion:
                    if (this.Index.IsDerived) {
                        // Derived expansion channels use the B-side digital event instead.
                        isConfigured = SensorType.DigitalEventsB != EventType.NoDigitalEvent;
                    }
                    else {
                        // Unlike primary, an expansion port set to Totalized counts as not
                        // configured.
                        isConfigured = SensorType.DigitalSensorType != DigitalSensorType.Disabled && SensorType.DigitalSensorType != DigitalSensorType.Totalized;
                    }
                    break;
            }
            return isConfigured;
        }
    }

}
