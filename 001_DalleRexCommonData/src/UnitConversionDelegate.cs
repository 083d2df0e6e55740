namespace DalleRex.CommonData
{
    /// <summary>
    /// Converts a value into or out of a unit group's base unit where a plain factor will not do
    /// (e.g. temperatures).
    /// </summary>
    public delegate decimal UnitConversionDelegate(decimal value);
}
