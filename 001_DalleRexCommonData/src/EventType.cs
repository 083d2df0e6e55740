namespace DalleRex.CommonData {
    /// <summary>
    /// Kind of an event entry; the names are stored in the Type attribute of EventEntry elements.
    /// </summary>
    public enum EventType {
        DataLogging = 0,
        Threshold = 1,
        System = 2,
        Noise = 3,
        Alarm = 4,
        ChangeOfState = 5
    }
}
