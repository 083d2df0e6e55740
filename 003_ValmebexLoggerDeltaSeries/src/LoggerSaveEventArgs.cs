namespace Valmebex.Logger.DeltaSeries
{
    /// <summary>
    /// A request to save a logger's configuration. With SaveAsFresh the configuration is saved as a new site named
    /// Name, without the logger's serial number.
    /// </summary>
    public class LoggerSaveEventArgs : LoggerEventArgs
    {
        public bool SaveAsFresh { get; private set; }
        public string Name { get; private set; }

        public LoggerSaveEventArgs(DeltaLogger logger, bool saveAsFresh, string name)
            : base(logger)
        {
            this.SaveAsFresh = saveAsFresh;
            this.Name = name;
        }
    }
}
