using Valmebex.CommonLib;

namespace Valmebex.Logger.DeltaSeries.Additions
{
    /// <summary>
    /// Object used to define what type of Sensor usage is configured.
    /// These settings are part of the logger pre-run configuration tool for digital sensing options
    /// </summary>
    public class SensorProfile : PropertySetterCollection
    {
        public string Name { get; private set; }
        public DigitalSensorType SensorType { get; private set; }
        public bool ContinuousPower { get; private set; }
        public bool CombinePulseCounts { get; private set; }
        public int SensorIndex { get; private set; }

        /// <summary>
        /// Defaults give a disabled profile with index 0, used when only a name is supplied.
        /// </summary>
        private SensorProfile()
        {
            this.SensorType = DigitalSensorType.Disabled;
            this.ContinuousPower = false;
            this.CombinePulseCounts = false;
            this.SensorIndex = 0;
        }

        public SensorProfile(string name) : this() {
            this.Name = name;
        }

        public SensorProfile(string name, DigitalSensorType sensorType, bool continuousPower,
            bool combinePulseCounts, int sensorIndex) : this(name)
        {
            this.SensorType = sensorType;
            this.ContinuousPower = continuousPower;
            this.CombinePulseCounts = combinePulseCounts;
            this.SensorIndex = sensorIndex;
        }
    }
}
