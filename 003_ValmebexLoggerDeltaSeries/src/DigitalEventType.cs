using System;

namespace Valmebex.Logger.DeltaSeries
{
    /// <summary>
    /// The sub channels of a digital input that log events.
    /// </summary>
    [Flags]
    public enum DigitalEventType
    {
        None = 0,
        EventsA = 0x01,
        EventsB = 0x02
    }
}
