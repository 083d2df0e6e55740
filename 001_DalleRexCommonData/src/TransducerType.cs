namespace DalleRex.CommonData {
    /// <summary>
    /// Kind of transducer a report reading comes from.
    /// </summary>
    public enum TransducerType {
        Unknown = 0
    }
}
