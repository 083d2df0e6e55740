/*
 * Static helpers for the standard file types. PackagedExtensions builds its list from
 * FileBase.DataExtensions, keeping entries whose Type is DataFile, on first use and returns that
 * cached list afterwards, so later changes to the source are not seen.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using CommonLib;
using System.Collections.Generic;

namespace DalleRex.CommonData
{
    /// <summary> Standard File information as enclosed within the FileData base class
    /// </summary>
    public static class StandardFileData
    {
        #region Static variables
        private static List<Extension> packagedExts;
        #endregion


        public static List<Extension> PackagedExtensions { get { return packagedExts != null ? packagedExts : packagedExts = FilterPackaged(); } }

        #region Static methods

        /// <summary>
        /// Checks the value against AppHelper's Excel extension list and then its database
        /// extension list.
        /// </summary>
        public static bool IsAnyLocalDatabaseFile(string value) { return value.IsMemberOf(AppHelper.ExcellExtensions) || value.IsMemberOf(AppHelper.DatabaseExtensions); }

        static List<Extension> FilterPackaged() { return FileBase.DataExtensions.Where(ext => ext.Type == ExtType.DataFile).ToList(); }
        #endregion
    }
}
