namespace Valmebex.Logger.DeltaSeries.Fields
{
    /// <summary>
    /// A text field; a new one holds the empty text.
    /// </summary>
    public class FieldString : Field<string>
    {
        public FieldString()
            : this(string.Empty)
        {
        }

        public FieldString(string value)
            : base(value)
        {
        }
    }
}
