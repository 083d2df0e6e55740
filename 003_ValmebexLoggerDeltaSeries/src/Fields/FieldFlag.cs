namespace Valmebex.Logger.DeltaSeries.Fields
{
    /// <summary>
    /// An on/off field, "1" or "0" on the wire; a new one is off.
    /// </summary>
    public class FieldFlag : Field<bool?>
    {
        public FieldFlag()
            : this(false)
        {
        }

        public FieldFlag(bool value)
            : base(value)
        {
        }

        /// <summary>
        /// An empty text is refused, so a missing value leaves the flag as it was.
        /// </summary>
        protected override bool TryParseValue(string text, out bool? value)
        {
            value = null;
            if (string.IsNullOrEmpty(text) || text.Trim().Length == 0)
                return false;
            return base.TryParseValue(text, out value);
        }
    }
}
