/*
 * Holds one site's data as a single string that starts empty and is read and written without
 * checks.
 */
using System.Windows.Forms;
using CommonLib;

namespace DalleRex.CommonData
{
	/// <summary>
	/// XMLSiteData object.
	/// </summary>
	public class XMLSiteData
	{
		#region Private variable
		private string m_Data = "";
		#endregion Private

		#region Acessors
		public string Data
		{
			get {return m_Data;}
			set {m_Data = value;}
		}
		#endregion Accessors
	}
}
