/*
 * Event data that pairs a device path with the Cancel flag inherited from CancelEventArgs, so a
 * handler can see which device is meant and request cancellation.
 */
using System;
using System.ComponentModel;
using Valmebex.Communications.USB;
using Valmebex.Logger.DeltaSeries.Commands;

namespace Valmebex.Logger.DeltaSeries
{
    #region Devices
    public class AbortSignalTestEventArgs : CancelEventArgs
    {
        public String DevicePath { get; private set; }

        public AbortSignalTestEventArgs(String devicePath)
        {
            DevicePath = devicePath;
        }
    }
    #endregion Devices
}
