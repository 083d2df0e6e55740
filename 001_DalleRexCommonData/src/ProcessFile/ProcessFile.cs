using System.IO;
using System.Resources;
using CommonLib;

namespace DalleRex.CommonData.ProcessFile
{
	#region Class ProcessFile
	/// <summary>
	/// Process File  -  Base class for ProcessFile interface
	///		Implements IProcessFile interface
	/// </summary>
	public class ProcessFile : IProcessFile
	{
		#region PRIVATE

		/// <summary>
		/// A string contianing the File Path + File Name
		/// </summary>
		private static string sFileLocation ="";
		#endregion
	}
	#endregion
}
