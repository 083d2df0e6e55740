/*
 * Holds the numeric id of one DR1600 site record; it is -1 until a caller sets it, and any value
 * is accepted.
 */
namespace DalleRex.CommonData
{
	/// <summary>
	/// Summary description for DR1600SiteData.
	/// </summary>
	public class DR1600SiteData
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

		public DR1600SiteData()
		{

		}
	}
}
