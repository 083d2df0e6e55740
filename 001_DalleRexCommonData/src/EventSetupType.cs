namespace DalleRex.CommonData {
    /// <summary>
    /// When an event configured on a logging function fires; the names are stored in the Type
    /// attribute of Event elements.
    /// </summary>
    public enum EventSetupType {
        NotSet = 0,
        GreaterThanThreshold,
        LowerThanThreshold,
        OutsideThresholds
    }
}
