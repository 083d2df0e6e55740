namespace Valmebex.Logger.DeltaSeries
{
    /// <summary>
    /// The long task a logger is running, such as downloading its configuration; setting IsCancelled stops it
    /// before its next command.
    /// </summary>
    public class LoggerProcess
    {
        public bool IsCancelled { get; set; }
    }
}
