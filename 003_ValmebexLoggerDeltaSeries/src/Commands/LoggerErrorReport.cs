/*
 * Turns a logger's error reply into an event report. The reply's error code picks the report text,
 * with a general text for any code not listed. The category is always the logger-error name. The
 * prefix and the sent command text are kept for the caller.
 */
namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// A command the logger answered with an error reply.
    /// </summary>
    public class LoggerErrorReport : EventReport
    {
        /// <summary>
        /// Used when the sent text is not known, so CommandAsSent stays null.
        /// </summary>
        public LoggerErrorReport(string prefix, Error errorCommand)
            : this(prefix, null, errorCommand)
        {
        }

        public LoggerErrorReport(string prefix, string commandAsSent, Error errorCommand)
        {
            Prefix = prefix;
            CommandAsSent = commandAsSent;
            ErrorCommand = errorCommand;
        }

        /// <summary>
        /// The prefix of the command that failed.
        /// </summary>
        public string Prefix { get; private set; }

        /// <summary>
        /// The command text that was sent, where known.
        /// </summary>
        public string CommandAsSent { get; private set; }

        /// <summary>
        /// The error reply.
        /// </summary>
        public Error ErrorCommand { get; private set; }

        /// <summary>
        /// Reads ErrorCommand.ErrorType.Value, so ErrorCommand must not be null when the text is
        /// built. For example, a ValueInvalid code gives the value-invalid text, while any code
        /// outside the five cases gives the general error-from-logger text.
        /// </summary>
        protected override string GenerateReportString()
        {
            switch (ErrorCommand.ErrorType.Value)
            {
                case ErrorCode.SentCommandUnknown:
                    return Resources.String_ErrorDesc_SentCommandUnknown;
                case ErrorCode.ParameterCountInvalid:
                    return Resources.String_ErrorDesc_ParameterCountInvalid;
                case ErrorCode.ValueInvalid:
                    return Resources.String_ErrorType_ValueInvalid;
                case ErrorCode.NameInvalid:
                    return Resources.String_ErrorType_NameInvalid;
                case ErrorCode.PhoneNumberInvalid:
                    return Resources.String_ErrorType_PhoneNumberInvalid;
                default:
                    return Resources.String_ErrorDesc_ErrorFromLogger;
            }
        }

        protected override string GetCategoryName()
        {
            return Resources.String_ErrorType_ErrorFromLogger;
        }
    }
}
