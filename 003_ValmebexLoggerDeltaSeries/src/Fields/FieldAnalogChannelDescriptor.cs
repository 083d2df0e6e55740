/*
 * Wraps the capability code of one analogue input and answers, per capability, whether the logger
 * reported it, by testing bits of the value.
 */
namespace Valmebex.Logger.DeltaSeries.Fields
{
    /// <summary>
    /// What an analogue input can measure, as reported by the logger.
    /// </summary>
    public class FieldAnalogChannelDescriptor : Field<AnalogueChannelCapability>
    {
        public FieldAnalogChannelDescriptor()
        {
        }

        public FieldAnalogChannelDescriptor(AnalogueChannelCapability value)
            : base(value)
        {
        }

        public bool IsGeneric { get { return Has(AnalogueChannelCapability.Generic); } }
        public bool IsInternal { get { return Has(AnalogueChannelCapability.Internal); } }
        public bool HasMilliVolt { get { return Has(AnalogueChannelCapability.MilliVolt); } }
        public bool HasCurrent { get { return Has(AnalogueChannelCapability.Current); } }
        public bool HasVoltage { get { return Has(AnalogueChannelCapability.Voltage); } }

        private bool Has(AnalogueChannelCapability capability)
        {
            // True only when every bit of the capability is set in Value, so a capability spanning
            // several bits needs all of them, not just one.
            return (Value & capability) == capability;
        }
    }
}
