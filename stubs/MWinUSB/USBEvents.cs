// Stand-in for the maker's USB layer (assembly MWinUSB), which can't be had: the comms log that the driver writes to,
// and the kind of its entries (namespace CommonData.Auditing, which DeltaManager imports for it). Entries go to
// whoever listens to CommsEventOccured.
using CommonData.Auditing;

namespace CommonData.Auditing
{
    /// <summary>
    /// Kind of a comms log entry.
    /// </summary>
    public enum MessageType
    {
        Confirmation
    }
}

namespace Valmebex.Communications.USB
{
    /// <summary>
    /// Handler of a comms log entry.
    /// </summary>
    public delegate void CommsEventDelegate(USBDevice device, string message, MessageType type);

    /// <summary>
    /// The comms log of the USB layer.
    /// </summary>
    public static class USBEvents
    {
        /// <summary>
        /// Raised with each entry.
        /// </summary>
        public static event CommsEventDelegate CommsEventOccured;

        public static void NotifyCommsEventOccured(USBDevice device, string message, MessageType type)
        {
            var handler = CommsEventOccured;
            if (handler != null)
                handler(device, message, type);
        }
    }
}
