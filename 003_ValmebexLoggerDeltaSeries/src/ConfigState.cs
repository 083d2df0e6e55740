namespace Valmebex.Logger.DeltaSeries
{
    /// <summary>
    /// Whether a configuration holds a logger's settings (it has a serial number) or none yet.
    /// </summary>
    public enum ConfigState
    {
        None = 0,
        ConfigFileLoaded
    }
}
