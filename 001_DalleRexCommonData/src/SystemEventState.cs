namespace DalleRex.CommonData {
    /// <summary>
    /// What happened to the logger in a system event. Unknown is the last value.
    /// </summary>
    public enum SystemEventState {
        LoggerProgrammed = 0,
        LoggerReprogrammed = 1,
        LoggerReadBack = 2,
        Unknown = 3
    }
}
