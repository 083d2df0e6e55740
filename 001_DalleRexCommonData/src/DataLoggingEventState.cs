/*
 * Data logging event states for buffer, alternate logging and host pointer events, numbered zero
 * to four, with Unknown as five.
 */
using System.Resources;


namespace DalleRex.CommonData {
    public enum DataLoggingEventState {
        BufferFull = 0,
        BufferOverwrite = 1,
        AlternateLoggingActivated = 2,
        AlternateLoggingDeactivated = 3,
        HostPointersInvalid = 4,
        Unknown = 5
    }
}
