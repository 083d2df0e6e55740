using DalleRex.CommonData;

namespace Valmebex.Logger.DeltaSeries.Fields
{
    /// <summary>
    /// The units of a channel, sent as their DataUnitsEnum code.
    /// </summary>
    public class FieldUnits : Field<DataUnitsEnum>
    {
    }
}
