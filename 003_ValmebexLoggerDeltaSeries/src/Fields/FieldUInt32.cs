/*
 * A field that holds an unsigned 32-bit value given when constructed.
 */
namespace Valmebex.Logger.DeltaSeries.Fields
{
    public class FieldUInt32 : Field<uint>
    {
        public FieldUInt32(uint value)
            : base(value)
        {
        }
    }
}
