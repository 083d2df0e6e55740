namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// A reply that could not be read into the command waiting for it.
    /// </summary>
    public abstract class CommandFormatErrorReport : EventReport
    {
        protected CommandFormatErrorReport(string responseCommand, DeltaCommand associatedCommand)
        {
            ResponseCommand = responseCommand;
            AssociatedCommand = associatedCommand;
        }

        /// <summary>
        /// The reply as received.
        /// </summary>
        public string ResponseCommand { get; private set; }

        /// <summary>
        /// The command the reply was read into.
        /// </summary>
        public DeltaCommand AssociatedCommand { get; private set; }

        protected abstract string GetDescription();

        protected override string GenerateReportString()
        {
            return GetDescription();
        }
    }

    /// <summary>
    /// The outcome of a reply that was read without fault; it is not an error.
    /// </summary>
    public class ValidCommandReport : CommandFormatErrorReport
    {
        public ValidCommandReport()
            : base(null, null)
        {
        }

        protected override string GetDescription()
        {
            return string.Empty;
        }

        protected override string GetCategoryName()
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// A reply with a value the command's field refused.
    /// </summary>
    public class InvalidParameterErrorReport : CommandFormatErrorReport
    {
        public InvalidParameterErrorReport(string responseCommand, DeltaCommand associatedCommand, int parameterIndex)
            : base(responseCommand, associatedCommand)
        {
            ParameterIndex = parameterIndex;
        }

        /// <summary>
        /// The position of the refused value (for a listing, its line).
        /// </summary>
        public int ParameterIndex { get; private set; }

        protected override string GetDescription()
        {
            return Resources.String_ErrorDesc_InvalidParameter;
        }

        protected override string GetCategoryName()
        {
            return Resources.String_ErrorType_InvalidParameter;
        }
    }
}
