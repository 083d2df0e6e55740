/*
 * Carries signal strength results to handlers, with the logger passed to the LoggerEventArgs base
 * and the results set once in the constructor.
 */
namespace Valmebex.Logger.DeltaSeries
{
    public class SignalStrengthResultsEventArgs : LoggerEventArgs
    {
        public Valmebex.Logger.DeltaSeries.Commands.SignalStrengthResults Results
        {
            get;
            private set;
        }

        public SignalStrengthResultsEventArgs(Valmebex.Logger.DeltaSeries.DeltaLogger logger, Valmebex.Logger.DeltaSeries.Commands.SignalStrengthResults results)
            : base(logger)
        {
            this.Results = results;
        }
    }
}
