/*
 * Extension entry for general command files; its static list of twenty dotted uppercase extensions
 * is shared by all instances and kept in the order written.
 */
using System.Windows.Forms;
using CommonLib;

namespace DalleRex.CommonData
{
	/// <summary>
	/// Summary description for ExtensionComFile.
	/// </summary>
	public class ExtensionComFile : Extension
	{
		#region Validate command files and commands.
		public new static string[] EXTENSIONS_COM_EXTRA_COMMANDS = {
    ".EXE",".HTM",".HTK",".HTML", ".TXT",".ZIP",".RAR",".IA",".ADX",".BDX", ".BHX",".BGR",
	".MDX", ".CSV", ".MST", ".BOT", ".GRP" ,".DAP", ".W",".XLS"};
		#endregion
		public ExtensionComFile()
		{
		}
		#region Public methods
		public new void retrieveFileType()
		{
		}
		#endregion
   
	}
}
