/*
 * Base entry for a file extension, with public text and file-type fields; subclasses hide
 * retrieveFileType with new, so calls through an Extension reference run this one.
 */
using System.Windows.Forms;
using CommonLib;
namespace DalleRex.CommonData
{
	public partial class Extension
	{
		public string extension;
		public string fileType;

		/// <summary>
		/// Identifies authenticate extensions
		/// </summary>
		public Extension()
		{
		}
		public void retrieveFileType()
		{
		}
	}
}
