/*
 * Event report for a command the logger left unanswered. It keeps the command that timed out, and
 * its text and category are always the fixed timeout strings.
 */
namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// A command the logger did not answer in time.
    /// </summary>
    public class TimeOutErrorReport : EventReport
    {
        public TimeOutErrorReport(DeltaCommand command)
        {
            Command = command;
        }

        public DeltaCommand Command { get; private set; }

        protected override string GenerateReportString()
        {
            return Resources.String_ErrorDesc_Timeout;
        }

        protected override string GetCategoryName()
        {
            return Resources.String_ErrorType_Timeout;
        }
    }
}
