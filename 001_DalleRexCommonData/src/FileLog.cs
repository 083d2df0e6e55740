/*
 * An ErrorHandler for one event data block: the file name is static and so shared by every
 * FileLog, while each instance creates its own EventDataBlock.
 */
using System.Data.OleDb;
using CommonLib;

namespace DalleRex.CommonData
{
	/// <summary>
	/// Summary description for FileLog.
	/// </summary>
	public class FileLog : ErrorHandler
	{
		#region Accesor
		public static string FILENAME
		{
			get{return d_filename;}
			set{d_filename = value;}
		}
		public	EventDataBlock		objEventDataBlock
		{
			get{return m_objEventDataBlock;}
			set{m_objEventDataBlock = value;}
		}
		#endregion 
		private static string d_filename= "";        
		#region privates
		private EventDataBlock m_objEventDataBlock = new EventDataBlock();
		#endregion

		public FileLog()
		{
		}
	}
}
