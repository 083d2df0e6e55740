/*
 * Holds one network host record: numeric id and site id, country code, name, IP address and its
 * type, protocol and operating system, each a plain read-write property.
 */
using System;

namespace DalleRex.CommonData
{
	/// <summary>
	/// PIPE Host info.
	/// </summary>
	public class Host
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
		public string Name
		{
			set{m_sName = value;}
			get{return m_sName;}
		}
		public string Ip
		{
			set{m_sIp = value;}
			get{return m_sIp;}
		}
		public string IpType
		{
			set{m_sIp_Type = value;}
			get{return m_sIp_Type;}
		}
		public string Protocol
		{
			set{m_sProtocol = value;}
			get{return m_sProtocol;}
		}
		public string OperatingSys
		{
			set{m_sOperating_Sys = value;}
			get{return m_sOperating_Sys;}
		}
		#endregion
		#region Variables
		/// <summary>
		/// Numbers start at 0 and strings at "", so a Host that was never filled reads as zeros and
		/// empty text rather than null.
		/// </summary>
		private Int32		m_iId					= 0;
		private Int32		m_iSite_Id				= 0;
		private string		m_sCountryCode			= "";
		private string		m_sName					= "";
		private string		m_sIp					= "";
		private	string		m_sIp_Type				= "";
		private string		m_sProtocol				= "";
		private string		m_sOperating_Sys		= "";
		#endregion
	}
}
