/*
 * Declares event handler signatures for logged data, connection, state changes and signal strength
 * results, plus a message type enum whose only value is LowBattery.
 */
namespace Valmebex.Logger.DeltaSeries
{
    public delegate void LoggedDataRecievedDelegate(object sender, LoggedDataReceivedEventArgs e);
    public delegate void LoggerConnectedDelegate(object sender, LoggerConnectedEventArgs e);
    public delegate void LoggerStateChangedDelegate(object sender, ConnectionChangedEventArgs e);
    public delegate void SignalStrengthResultsReceivedDelegate(object sender, SignalStrengthResultsEventArgs e);

    public enum LoggerMessageType
    {
        LowBattery
    }
}
