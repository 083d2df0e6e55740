/*
 * Holds one NAId text with its own numeric id and the site id it belongs to; the ids start at 0
 * and the text empty.
 */
using System;

namespace DalleRex.CommonData
{
	/// <summary>
	/// Summary description for NAID.
	/// </summary>
	public class NAID
	{
		#region Accessors
		public Int32 Id
		{
			set{m_iId = value;}
			get{return m_iId;}
		}
		public Int32 SiteId
		{
			set{m_iSite_Id = value;}
			get{return m_iSite_Id;}
		}
		public string NAId
		{
			set{m_sNA_Id = value;}
			get{return m_sNA_Id;}
		}
		#endregion
		#region Variables
		private Int32		m_iId					= 0;
		private Int32		m_iSite_Id				= 0;
		private string		m_sNA_Id				= "";
		#endregion
	}
}
