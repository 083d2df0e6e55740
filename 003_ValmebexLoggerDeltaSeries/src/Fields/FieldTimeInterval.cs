namespace Valmebex.Logger.DeltaSeries.Fields
{
    /// <summary>
    /// A logger interval, sent as its TimeInterval code; a new one is OFF.
    /// </summary>
    public class FieldTimeInterval : Field<TimeInterval>
    {
    }
}
