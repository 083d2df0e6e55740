/*
 * Keeps the pattern that picks the extension off a file name: a final dot and one to ten
 * characters that are neither dots nor line breaks, e.g. ".PWL" in "site.PWL".
 */
using System.Resources;
using System.Windows.Forms;
using CommonLib;

namespace DalleRex.CommonData
{
    public partial class FileBase
    {
        #region Vars
        private string _extensionRegEx = @"(\.[^\.\r\n]{1,10})$";
        #endregion

        #region Accessor properties

        /// <summary>
        /// Setting an empty string restores the default pattern; null is returned as set.
        /// </summary>
        public string ExtensionRegEx { get { return this._extensionRegEx != "" ? this._extensionRegEx : @"(\.[^\.\r\n]{1,10})$"; } set { this._extensionRegEx = value; } }

        #endregion

        public FileBase() { }
    }
}
