namespace Valmebex.Logger.DeltaSeries
{
    /// <summary>
    /// The code of an error reply ("ERR").
    /// </summary>
    public enum ErrorCode
    {
        Unknown = 0,
        SentCommandUnknown = 1,
        ParameterCountInvalid = 2,
        ValueInvalid = 3,
        NameInvalid = 4,
        PhoneNumberInvalid = 5,
        SignalTestInProgress = 6
    }
}
