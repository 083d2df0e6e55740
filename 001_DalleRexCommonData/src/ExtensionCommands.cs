/*
 * Extension entry created for command extensions, holding an ArrayList of names that starts empty
 * and can be replaced, and a static sorted list of command-file extensions.
 */
using System.Collections;
using System.Data;
using System.Windows.Forms;
using CommonLib;
using System.Linq;

namespace DalleRex.CommonData
{
    public class ExtensionCommands : Extension
    {
        /// <summary>
        /// The 25 entries are sorted once, when the type is initialised, with the default string
        /// comparer, which is culture-sensitive; a binary search over this array must use that same
        /// ordering.
        /// </summary>
        public new static string[] EXTENSIONS_COM_COMMANDS = new string[] { 
            ".SYS", ".VLS", ".PWM", ".INI", ".BIN", ".EQN", ".SYM", ".TPY", ".CAL", ".MSG", ".BLK", 
            ".COM", ".RFE", ".DMD", ".OMC", ".PRG", ".UCB", ".INT", ".IDL", ".LSO", ".PON", ".CMF", 
            ".CFG", ".ERR", ".RDL" }.OrderBy(s => s).ToArray();

        #region accessor
        public ArrayList ExtensionNames
        {
            get
            {
                return this.m_extensionn_names;
            }
            set
            {
                this.m_extensionn_names = value;
            }
        }

        #endregion
        #region Variables
        private ArrayList m_extensionn_names = new ArrayList();
        #endregion Variables

        public ExtensionCommands()
        {
        }
        #region Public methods
        public new void retrieveFileType()
        {
        }
        #endregion
    }
}
