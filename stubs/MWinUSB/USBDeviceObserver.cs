// Stand-in for the maker's USB layer (assembly MWinUSB, namespace Valmebex.Communications.USB), which can't be had.
// There is no bus to watch: a caller plugs a device in with Attach and pulls it with Detach, and the observer reports
// both through ConnectionChanged while it is started.
using System;
using System.Collections.Generic;

namespace Valmebex.Communications.USB
{
    /// <summary>
    /// What happened to a device.
    /// </summary>
    public enum ConnectionAction
    {
        Connected,
        Disconnected
    }

    /// <summary>
    /// A device that was plugged in or pulled; IsNewDevice is true the first time a device path is seen.
    /// </summary>
    public class DeviceConnectionChangedEventArgs : EventArgs
    {
        public ConnectionAction Action { get; private set; }
        public USBDevice Device { get; private set; }
        public bool IsNewDevice { get; private set; }

        public DeviceConnectionChangedEventArgs(ConnectionAction action, USBDevice device, bool isNewDevice)
        {
            Action = action;
            Device = device;
            IsNewDevice = isNewDevice;
        }
    }

    /// <summary>
    /// Keeps the devices plugged in and reports each change.
    /// </summary>
    public class USBDeviceObserver
    {
        /// <summary>
        /// Device interface class of the loggers.
        /// </summary>
        public static readonly Guid DEFAULT_DEVICE_GUID = new Guid("5d1c8f40-3a7e-4b52-9c1e-0f6a2b7d4e31");

        private static readonly object s_Padlock = new object();
        private static USBDeviceObserver s_Observer;

        private readonly object m_Padlock = new object();
        private readonly List<USBDevice> m_Devices = new List<USBDevice>();
        private readonly HashSet<string> m_SeenPaths = new HashSet<string>();
        private bool m_Watching;

        private USBDeviceObserver()
        {
        }

        /// <summary>
        /// Returns the one observer of the process. With no bus there is nothing to filter, so the ids only name
        /// the loggers asked for.
        /// </summary>
        public static USBDeviceObserver GetObserver(Guid deviceGuid, string productId, string vendorId)
        {
            lock (s_Padlock)
            {
                if (s_Observer == null)
                    s_Observer = new USBDeviceObserver();
                return s_Observer;
            }
        }

        /// <summary>
        /// A snapshot of the open devices.
        /// </summary>
        public IEnumerable<USBDevice> ConnectedDevices
        {
            get
            {
                lock (m_Padlock)
                {
                    return m_Devices.FindAll(d => d.IsConnected).ToArray();
                }
            }
        }

        /// <summary>
        /// Raised on the thread of Attach or Detach, only while the observer is started.
        /// </summary>
        public event EventHandler<DeviceConnectionChangedEventArgs> ConnectionChanged;

        public void Start()
        {
            lock (m_Padlock)
            {
                m_Watching = true;
            }
        }

        /// <summary>
        /// Stops reporting; with closeDevices the devices are closed and forgotten.
        /// </summary>
        public void Stop(bool closeDevices)
        {
            USBDevice[] devices;
            lock (m_Padlock)
            {
                m_Watching = false;
                devices = m_Devices.ToArray();
                if (closeDevices)
                    m_Devices.Clear();
            }
            if (closeDevices)
            {
                foreach (var device in devices)
                    device.DisconnectDevice();
            }
        }

        /// <summary>
        /// Plugs a device in: it is opened and listed, and Connected is reported.
        /// </summary>
        public void Attach(USBDevice device)
        {
            bool isNew;
            bool report;
            lock (m_Padlock)
            {
                device.Connect();
                if (!m_Devices.Contains(device))
                    m_Devices.Add(device);
                isNew = m_SeenPaths.Add(device.WinUSBDevice.Path);
                report = m_Watching;
            }
            if (report)
                OnConnectionChanged(new DeviceConnectionChangedEventArgs(ConnectionAction.Connected, device, isNew));
        }

        /// <summary>
        /// Pulls a device out: it is closed and unlisted, and Disconnected is reported.
        /// </summary>
        public void Detach(USBDevice device)
        {
            bool report;
            lock (m_Padlock)
            {
                m_Devices.Remove(device);
                report = m_Watching;
            }
            device.DisconnectDevice();
            if (report)
                OnConnectionChanged(new DeviceConnectionChangedEventArgs(ConnectionAction.Disconnected, device, false));
        }

        private void OnConnectionChanged(DeviceConnectionChangedEventArgs e)
        {
            var handler = ConnectionChanged;
            if (handler != null)
                handler(this, e);
        }
    }
}
