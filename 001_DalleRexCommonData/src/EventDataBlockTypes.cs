namespace DalleRex.CommonData {
    /// <summary>
    /// Kind of an event data block. The names are stored in the Type attribute of EventData
    /// elements (parsed ignoring case) and "sr" + name is the resource key of the description.
    /// All only selects blocks and never labels stored data.
    /// </summary>
    public enum EventDataBlockTypes {
        Unknown = 0,
        All,
        Generic,
        Alarm,
        Pump,
        RainGauge,
        Overflow
    }
}
