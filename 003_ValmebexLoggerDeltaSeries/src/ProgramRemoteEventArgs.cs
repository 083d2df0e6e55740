/*
 * Event data for remote programming; it holds only the logger, through the base.
 */
namespace Valmebex.Logger.DeltaSeries
{
    public class ProgramRemoteEventArgs : LoggerEventArgs
    {
        public ProgramRemoteEventArgs(DeltaLogger logger) :
            base(logger)
        {

        }
    }
}
