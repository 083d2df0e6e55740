namespace Valmebex.Logger.DeltaSeries
{
    /// <summary>
    /// Whether one sub channel of a digital input logs events.
    /// </summary>
    public enum EventType
    {
        NoDigitalEvent = 0,
        DigitalEvent = 1
    }
}
