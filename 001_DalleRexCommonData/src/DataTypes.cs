/*
 * Kinds of data a caller can request; RemotePWObject passes one to its callback with each data
 * request.
 */
using System.Resources;
using Valmebex.Utilities;

namespace DalleRex.CommonData {
    public enum DataTypes {
        GeneralEvents,
        AllEvents,
        LogData,
        Overflow,
        RainGauge,
        Pump,
        DailyStatistics,
		Site
    }
}
