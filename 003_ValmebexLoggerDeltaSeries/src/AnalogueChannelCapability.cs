using System;

namespace Valmebex.Logger.DeltaSeries
{
    /// <summary>
    /// What an analogue input accepts, as the logger reports it; NotSupported is an input that
    /// is not fitted.
    /// </summary>
    [Flags]
    public enum AnalogueChannelCapability : byte
    {
        NotSupported = 0,
        MilliVolt = 0x01,
        Current = 0x02,
        Voltage = 0x04,
        /// <summary>The logger's internal pressure transducer.</summary>
        Internal = 0x08,
        Generic = 0x10
    }
}
