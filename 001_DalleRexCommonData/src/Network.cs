/*
 * Holds one network record: id, site id, country code and its NAID entries. The ids start at 0 and
 * the code empty, but Naids has no initialiser and is null until set.
 */
using System;

namespace DalleRex.CommonData
{
	/// <summary>
	/// Summary description for Network.
	/// </summary>
	public class Network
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
		public string CountryCode
		{
			set{m_sCountryCode = value;}
			get{return m_sCountryCode;}
		}
		public NAID[] Naids
		{
			set{m_objNAIDs = value;}
			get{return m_objNAIDs;}
		}
		#endregion
		#region Variables
		private Int32		m_iId					= 0;
		private Int32		m_iSite_Id				= 0;
		private string		m_sCountryCode			= "";
		private NAID[]		m_objNAIDs;
		#endregion
	}
}
