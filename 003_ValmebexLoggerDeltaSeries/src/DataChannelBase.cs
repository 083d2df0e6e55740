using DalleRex.CommonData;
using System;

namespace Valmebex.Logger.DeltaSeries
{
    /// <summary>
    /// A representation of a sensor/data channel, it doesnt have to be a physical
    /// sensor, it can also be a derived channel
    /// </summary>
    public abstract class DataChannelBase
    {
        /// <summary>
        /// Event triggered when something about the channel changes
        /// </summary>
        public event EventHandler Updated;

        /// <summary>
        /// Indicates if this sensor validates its configuration and has been set to
        /// enabled.  If true then it is ready to begin logging
        /// </summary>
        public abstract bool Enabled { get; }

        /// <summary>
        /// The interval at which this sensor will be combined into a packet to be
        /// saved to the SDCard
        /// </summary>
        public abstract TimeInterval DataInterval { get; }
        /// <summary>
        /// The interval at which this sensor will take a measurement
        /// </summary>
        public abstract TimeInterval SampleInterval { get; }
        /// <summary>
        /// The units that this sensor is measuring
        /// </summary>
        public abstract DataUnitsEnum Units { get; }
        /// <summary>
        /// The type of data this sensor is taking a measurement of
        /// </summary>
        public abstract LoggingFunctionEnum DataType { get; }

        /// <summary>
        /// Name of this sensor
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// The readings type this data is reading
        /// </summary>
        public ReadingsTypeEnum ReadingType { get; set; }

        /// <summary>
        /// The index of this sensor, SensorIndex.SubChannel 0 for Primary sensors
        /// and SensorIndex.SubChannel 1 for Expansion sensors
        /// </summary>
        public ChannelIndex Index { get; set; }

        /// <summary>
        /// Constructs a DataChannel object
        /// </summary>
        /// <param name="name">Name of the data channel</param>
        /// <param name="index">Index of the sensor</param>
        /// <param name="readingType">The readings type this data is reading</param>
        public DataChannelBase(string name, ChannelIndex index, ReadingsTypeEnum readingType)
        {
            this.Name = name;
            this.Index = index;
            this.ReadingType = readingType;
        }

        /// <summary>
        /// Called from inside a Valmebex.Logger.DeltaSeries.Field when something about
        /// this sensor has changed
        /// </summary>
        public void NotifyUpdate()
        {
            // OnUpdate runs before subscribers are notified, so overrides can refresh state that
            // handlers then read.
            OnUpdate();
            // Copying the delegate first keeps a handler that unsubscribes on another thread from
            // leaving a null between the check and the call.
            var handler = Updated;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Called when something about this sensor has been changed programatically
        /// </summary>
        public virtual void OnUpdate() { }
    }
}
