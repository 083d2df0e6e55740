namespace Valmebex.Logger.DeltaSeries
{
    /// <summary>
    /// The sensor of an extended event channel, by its code.
    /// </summary>
    public enum ExtendedEventSensorType
    {
        Disabled = 0
    }
}
