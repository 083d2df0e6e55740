namespace Valmebex.Logger.DeltaSeries
{
    /// <summary>
    /// How a digital channel logs its rate, by its code.
    /// </summary>
    public enum RateLoggingEnum
    {
        Off = 0
    }
}
