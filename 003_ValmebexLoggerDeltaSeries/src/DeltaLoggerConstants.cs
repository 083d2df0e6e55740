using System;

namespace Valmebex.Logger.DeltaSeries
{
    public static class DeltaLoggerConstants
    {
        /// <summary>
        /// Firmware 5.22, the first with the waste water features: a second control output and
        /// the derived-channel settings in the channel commands.
        /// </summary>
        public static readonly Version WASTE_WATER_VERSION = new Version(5, 22);
    }
}
