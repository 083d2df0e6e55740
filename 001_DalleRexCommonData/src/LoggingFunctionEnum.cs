namespace DalleRex.CommonData {
    /// <summary>
    /// What a channel measures. The names are stored in configuration files (ChannelConfig
    /// MeasurementType), so they must not change.
    /// </summary>
    public enum LoggingFunctionEnum {
        None = 0,
        Flow,
        Pressure,
        Depth,
        Volume,
        Chlorine,
        Colour,
        Turbidity,
        Temperature,
        Rainfall,
        REDOX,
        pH,
        DissolvedOxygen,
        Conductivity,
        Height,
        ChangeOfState,
        Velocity,
        Power,
        Energy,
        UVEnergy,
        UVIntensity,
        Unknown,
        // The event and pulse inputs of Delta series loggers (Valmebex.Logger.DeltaSeries).
        Events
    }
}
