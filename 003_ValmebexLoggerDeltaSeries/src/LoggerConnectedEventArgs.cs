namespace Valmebex.Logger.DeltaSeries
{
    /// <summary>
    /// Identifies the actions that have taken place just after a logger has connected.
    /// </summary>
    public class LoggerConnectedEventArgs : ConnectionChangedEventArgs
    {
        /// <summary>
        /// Both constructors leave this true. A handler may clear it.
        /// </summary>
        public bool PopulateConfig { get; set; }
        /// <summary>
        /// Chains with isNewConnection false.
        /// </summary>
        public LoggerConnectedEventArgs(DeltaLogger changedLogger)
            : this(changedLogger, false)
        {
           
        }

        public LoggerConnectedEventArgs(DeltaLogger changedLogger, bool isNewConnection)
            : base(changedLogger, isNewConnection)
        {
            PopulateConfig = true;
        }
    }
}
