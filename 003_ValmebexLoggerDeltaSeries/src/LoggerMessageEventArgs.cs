/*
 * Event data carrying a logger, a message type and an untyped payload; only the constructor sets
 * them, so they stay fixed afterwards.
 */
namespace Valmebex.Logger.DeltaSeries
{
    /// <summary>
    /// Provides information on a logger message event.
    /// </summary>
    public class LoggerMessageEventArgs : LoggerEventArgs
    {
        public LoggerMessageType MessageType { get; private set; }
        public object Data { get; private set; }

        public LoggerMessageEventArgs(DeltaLogger logger, LoggerMessageType messageType, object data)
            : base(logger)
        {
            MessageType = messageType;
            Data = data;
        }
    }
}
