using System;

namespace Valmebex.Logger.DeltaSeries
{
    /// <summary>
    /// Raised with the configuration whose channel layout changed.
    /// </summary>
    public delegate void ChannelLayoutChangedDelegate(object sender, ChannelLayoutChangedEventArgs e);

    /// <summary>
    /// Arguments required for indicating a change in channel layout.
    /// </summary>
    public class ChannelLayoutChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the configuration holding the changed layout.
        /// </summary>
        public DeltaConfig Config
        {
            get;
            private set;
        }

        /// <summary>
        /// Constructor method
        /// </summary>
        /// <param name="config"></param>
        public ChannelLayoutChangedEventArgs(DeltaConfig config)
        {
            this.Config = config;
        }
    }
}
