using System;
using DalleRex.CommonData;
using CommonLib;

namespace DalleRex.CommonData
{
	///<summary>
	///	FileSet class that will contain all information from DR1600 files and facilitate conversion and preperation for 
	///	other filetypes such as LGF.
	///</summary>
	public partial class DR1600Site
	{
		#region Variables
		private	string		m_strSiteName	= "";
		#endregion

		#region Accessors
		/// <summary>
		/// Shared partial class; the backing fields are declared elsewhere in it.
		/// </summary>
		public	bool		DoesSiteIDConflictWithModuleID
		{
			set{m_bDoesSiteIDConflictWithModuleID = value;}
			get{return m_bDoesSiteIDConflictWithModuleID;}
		}
		public	string		SiteSettingsString
		{
			get{return m_strSiteSettingsString.ToString();}
			// The setter appends instead of replacing, so repeated assignments build up the
			// string.
			set{m_strSiteSettingsString.Append(value.ToString());}
		}
		public	long		ConfiguredDataIntervalTicks
		{
			// DataInterval is a TimeSpan, as the setter stores it, so its ticks are returned.
			get{return this.Lgfx.DataInterval.Ticks;}
			// The setter writes through lgfx while the getter reads Lgfx.
			set{lgfx.DataInterval = TimeSpan.FromTicks(value);}
		}

		public	string     SiteName
		{
			get {return m_strSiteName;     }
			set {m_strSiteName = value;}
		}
		#endregion

		#region private constants
		private const char					CNSC				= '\n';
		private const char					CCOM				= ',';

		private const long					MAX_SET_STRING_SIZE	= 10000000;

		#endregion

		public DR1600Site()
		{
		}
	}
}
