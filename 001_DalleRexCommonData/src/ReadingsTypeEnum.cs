namespace DalleRex.CommonData {
    /// <summary>
    /// How each reading of a logging function was formed over its interval.
    /// </summary>
    public enum ReadingsTypeEnum {
        Unknown = 0,
        Average,
        Min,
        Max,
        PeriodTotal,
        CumulativeTotal,
        Comparison,
        // The readings of Delta series channels (Valmebex.Logger.DeltaSeries).
        Reading,
        Events,
        MinMax,
        Rate,
        Raw,
        Standard
    }
}
