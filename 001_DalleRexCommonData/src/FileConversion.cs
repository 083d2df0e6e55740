/*
 * Part of the file conversion dispatcher that carries its abort flags and argument reading. Cancel
 * and bABORT are the same flag, and CancelFileConversion sets it on the instance held in
 * _fileConversion.
 */
using System;
using System.Collections;
using System.Data.OleDb;
using System.Resources;
using System.Windows.Forms;
using CommonLib;
using Valmebex.Utilities;

namespace DalleRex.CommonData
{
    /// <summary> A command dispatcher, commands conversions of files be it binary to .LDF form. </summary>
    public partial class FileConversion
    {
        #region Vars
        public bool bABORT                     = false;
        public bool bFileProcessCannotContinue = false;
        #endregion

        #region Accessors .......
        private static ResourceManager objResourceManager;
        public bool Cancel { get { return bABORT; } set { bABORT = value; } }

        public static void CancelFileConversion() { _fileConversion.bABORT = true; }
        #endregion

        /// <summary>
        /// Hands the arguments to AppHelper.ReadExecutableParameters, whose out parameter replaces
        /// the caller's list rather than adding to it.
        /// </summary>
        [STAThread]
        public void ReadExecutableParameters(string[] args, ref ArrayList Arguments) { AppHelper.ReadExecutableParameters(args, out Arguments); }

    }
}
