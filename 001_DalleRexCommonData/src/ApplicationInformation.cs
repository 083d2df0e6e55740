/*
 * Holds a file name, a file path and a status text for one application entry, each kept in a field
 * that starts as an empty string and is read and written without checks.
 */
using CommonLib;

namespace DalleRex.CommonData
{
	/// <summary>
	/// Summary description for ApplicationInformation.
	/// </summary>
	public class ApplicationInformation
	{
		#region Accessors
		public string          Status
		{
			get {return m_Status;}
			set {m_Status = value;}
		}
		public string          FileName
		{
			get { return m_FileName;}
			set { m_FileName = value;}
		}
		public string          FilePath
		{
			get { return m_FilePath;}
			set { m_FilePath = value;}
		}
		#endregion

		#region Privates
		private			string		m_FileName = "";
		private			string		m_FilePath = "";
		private			string		m_Status   = "";
		#endregion
	}
}
