using DalleRex.CommonData;

namespace DalleRex.PlugIn
{
    /// <summary>
    /// Plugin interface for generating printed and onscreen reports.
    /// </summary>

    public interface IPlugInReport
    {
        /// <summary>
        /// Get the unique ID for the specified format within the plug-in
        /// </summary>
        string FormatID { get; }

        /// <summary>
        /// Get the display name for the given format within the plug-in
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Get the default selected types for the given report
        /// </summary>
        ObjectType DefaultTypes { get; }

        /// <summary>
        /// Determine of the given object contains data for the given report.  This is useful to hide the report when an object has nothing to show
        /// </summary>
        bool ContainsData(BasePWObject a_objPWObject);
    }
}
