/*
 * Event data giving the new and old channel when a shadow channel changes; both stay settable.
 */
using System;

namespace Valmebex.Logger.DeltaSeries
{
    public class ShadowChannelChangedEventArgs : EventArgs
    {
        public Channel NewChannel { get; set; }
        public Channel OldChannel { get; set; }

        public ShadowChannelChangedEventArgs(Channel newChannel, Channel oldChannel)
        {
            NewChannel = newChannel;
            OldChannel = oldChannel;
        }
    }
}
