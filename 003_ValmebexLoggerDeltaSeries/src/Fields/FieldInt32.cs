/*
 * Holds an int, written as invariant-culture text such as 42.
 */
namespace Valmebex.Logger.DeltaSeries.Fields
{
    public class FieldInt32 : Field<int>
    {
        public FieldInt32(int value)
            : base(value)
        {
        }
    }
}
