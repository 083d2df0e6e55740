using DalleRex.CommonData;
using Valmebex.Logger.DeltaSeries.Commands;

namespace Valmebex.Logger.DeltaSeries
{
    public enum SerialChannelDescription
    {
        /// <summary>
        /// used for bubble level config.
        /// </summary>
        Depth,
        /// <summary>
        /// used for areavelocity config.
        /// </summary>
        Flow,
        /// <summary>
        /// Temperature and Velocity carry no note on which configuration uses them.
        /// </summary>
        Temperature,
        Velocity
    }
}
