namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// Stops the test the logger is running, such as a signal strength test. It carries no values.
    /// </summary>
    public class Abort : DeltaCommand
    {
        public Abort(string sendPrefix, string receivePrefix)
            : base("ABORT", sendPrefix, receivePrefix)
        {
        }
    }
}
