namespace Valmebex.Logger.DeltaSeries
{
    /// <summary>
    /// The intervals a logger knows, by their code on the wire and in binary SMS headers. The
    /// names are the resource keys after "String_Enum_TimeInterval_".
    /// </summary>
    public enum TimeInterval : byte
    {
        OFF = 0,
        ONE_SEC,
        TWO_SEC,
        THREE_SEC,
        FIVE_SEC,
        TEN_SEC,
        FIFTEEN_SEC,
        TWENTY_SEC,
        THIRTY_SEC,
        ONE_MIN,
        TWO_MIN,
        THREE_MIN,
        FIVE_MIN,
        TEN_MIN,
        FIFTEEN_MIN,
        TWENTY_MIN,
        THIRTY_MIN,
        ONE_HOUR,
        TWO_HOUR,
        THREE_HOUR,
        FOUR_HOUR,
        SIX_HOUR,
        EIGHT_HOUR,
        TWELVE_HOUR,
        TWENTYFOUR_HOUR
    }
}
