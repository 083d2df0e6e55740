using System;

namespace Valmebex.Logger.DeltaSeries
{
    /// <summary>
    /// Carries a logger configuration, such as the one to save.
    /// </summary>
    public class ConfigEventArgs : EventArgs
    {
        public DeltaConfig Config { get; private set; }

        public ConfigEventArgs(DeltaConfig config)
        {
            this.Config = config;
        }
    }
}
