/*
 * Holds the numeric id of one RT6080 site record; it is -1 until a caller sets it.
 */
namespace DalleRex.CommonData
{
	/// <summary>
	/// Summary description for RT6080SiteData.
	/// </summary>
	public class RT6080SiteData
	{
		#region Variables
		private int m_iId = -1;
		#endregion

		#region Accessors
		public int        id
		{
			get { return  m_iId;}
			set { m_iId = value;  }
		}
		#endregion

		public RT6080SiteData()
		{
		}
	}
}
