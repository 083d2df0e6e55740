/*
 * Extension entry created for event-data extensions, with a static list of event file extensions.
 */
using System.Data;
using System.Windows.Forms;
using CommonLib;
using System.Linq;

namespace DalleRex.CommonData
{
    /// <summary>
    /// ExtensionEvent class
    /// Event data extensions handler class.  Set extension types.
    /// </summary>
    public class ExtensionEvent : Extension
    {
        /// <summary>
        /// The 24 entries, one of them in mixed case, are sorted once at type initialisation with
        /// the default culture-sensitive comparer, so their order need not match plain ordinal
        /// order.
        /// </summary>
        public new static string[] EXTENSIONS_EVENTS = new string[] { ".EBK", ".EVT", ".EXT", ".PAT", ".AVI", 
            ".EBX", ".EXX", ".PAX", ".AVT", ".MPT", ".MPX", ".HEX", ".PDA", ".PDX", ".PDT", ".SMS", ".SMX", 
            ".SMT", ".FRF", ".R16apZ", ".SPL", ".SPS", ".SPT", ".SAM" }.OrderBy(s => s).ToArray();

        #region Constructor
        public ExtensionEvent()
        {
        }
        #endregion

        #region Public methods
        public new void retrieveFileType()
        {
        }
        #endregion
    }
}
