using System.Collections.Generic;

namespace Valmebex.Logger.DeltaSeries
{
    /// <summary>
    /// What the user gives for a new logger set up without a device: the site's identity and the logger type that
    /// decides its channel layout.
    /// </summary>
    public class NewLoggerArguments
    {
        public string SiteName { get; set; }
        public string SerialNumber { get; set; }
        public string PhoneNumber { get; set; }
        public DeltaLoggerType LoggerType { get; set; }
    }

    /// <summary>
    /// A logger model: its name, whether it has a modem, and its channels.
    /// </summary>
    public class DeltaLoggerType
    {
        public DeltaLoggerType()
        {
            this.AnalogueChannels = new AnalogueChannelCapability[0];
        }

        public string Name { get; set; }
        public bool HasModem { get; set; }
        public int DigitalChannelCount { get; set; }
        /// <summary>
        /// One entry for each analogue channel, in channel order.
        /// </summary>
        public IEnumerable<AnalogueChannelCapability> AnalogueChannels { get; set; }
    }
}
