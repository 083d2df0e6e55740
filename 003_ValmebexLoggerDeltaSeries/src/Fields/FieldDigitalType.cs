namespace Valmebex.Logger.DeltaSeries.Fields
{
    /// <summary>
    /// The sensor type of a digital input and the sub channels that log events, packed in one
    /// code: the sensor type in the low four bits and the event sub channels in the high four.
    /// </summary>
    public class FieldDigitalType : Field<byte>
    {
        public DigitalSensorType DigitalSensorType
        {
            get { return (DigitalSensorType)(Value & 0x0F); }
            set { Value = Pack(value, DigitalEvents); }
        }

        public DigitalEventType DigitalEvents
        {
            get { return (DigitalEventType)(Value >> 4); }
            set { Value = Pack(DigitalSensorType, value); }
        }

        /// <summary>
        /// Whether sub channel A logs events.
        /// </summary>
        public EventType DigitalEventsA
        {
            get { return (DigitalEvents & DigitalEventType.EventsA) != 0 ? EventType.DigitalEvent : EventType.NoDigitalEvent; }
        }

        /// <summary>
        /// Whether sub channel B logs events.
        /// </summary>
        public EventType DigitalEventsB
        {
            get { return (DigitalEvents & DigitalEventType.EventsB) != 0 ? EventType.DigitalEvent : EventType.NoDigitalEvent; }
        }

        private static byte Pack(DigitalSensorType sensorType, DigitalEventType events)
        {
            return (byte)(((int)events << 4) | ((int)sensorType & 0x0F));
        }
    }
}
