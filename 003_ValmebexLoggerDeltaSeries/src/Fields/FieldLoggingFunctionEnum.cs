using DalleRex.CommonData;

namespace Valmebex.Logger.DeltaSeries.Fields
{
    /// <summary>
    /// What a channel measures, sent as its LoggingFunctionEnum code.
    /// </summary>
    public class FieldLoggingFunctionEnum : Field<LoggingFunctionEnum>
    {
    }
}
