namespace DalleRex.CommonData {
    /// <summary>
    /// Why sending a message failed.
    /// </summary>
    public enum MessageFailReason {
        Unknown = 0
    }
}
