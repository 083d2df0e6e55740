namespace Valmebex.Logger.DeltaSeries
{
    /// <summary>
    /// What a digital input counts: nothing, pulses, or pulses into the totaliser.
    /// </summary>
    public enum DigitalSensorType
    {
        Disabled = 0,
        Pulse = 1,
        Totalized = 2
    }
}
