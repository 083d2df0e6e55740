namespace DalleRex.CommonData {
    /// <summary>
    /// Kind of a modem activity log entry; the names are stored in the Type attribute of the
    /// log's Information elements.
    /// </summary>
    public enum enActivityMessage {
        Normal = 0
    }
}
