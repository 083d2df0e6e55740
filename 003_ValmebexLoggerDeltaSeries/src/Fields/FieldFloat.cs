/*
 * Holds a float, written as invariant-culture text such as 2.5.
 */
namespace Valmebex.Logger.DeltaSeries.Fields
{
    public class FieldFloat : Field<float>
    {
        public FieldFloat(float value)
            : base(value)
        {
        }
    }
}
