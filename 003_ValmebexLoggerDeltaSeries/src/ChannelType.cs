using System;

namespace Valmebex.Logger.DeltaSeries
{
    /// <summary>
    /// The kind of a channel. Normal is no flag, so Analogue | Normal is Analogue; the serial
    /// station is a digital port used as a serial port.
    /// </summary>
    [Flags]
    public enum ChannelType
    {
        Normal = 0,
        Analogue = 0x01,
        Digital = 0x02,
        Serial = 0x04,
        /// <summary>A data output of a channel rather than an input.</summary>
        Data = 0x08,
        /// <summary>A measurement of the RS485 sensor (depth, flow, temperature, velocity).</summary>
        SerialChannel = 0x10,
        /// <summary>The pressure difference of two analogue inputs.</summary>
        AnalogueDifferential = Analogue | 0x20,
        SerialStation = Digital | Serial
    }
}
