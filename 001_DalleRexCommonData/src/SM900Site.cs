using System;
using DalleRex.CommonData;
using CommonLib;

namespace DalleRex.CommonData
{
	///<summary>
	///	FileSet class that will contain all information from SM900 files and facilitate conversion and preperation for 
	///	other filetypes such as LGF.
	///</summary>
	public partial class SM900Site
	{
		#region Accessors
		public	bool		DoesSiteIDConflictWithModuleID
		{
			set{m_bDoesSiteIDConflictWithModuleID = value;}
			get{return m_bDoesSiteIDConflictWithModuleID;}
		}
		public	string		SiteSettingsString
		{
			get{return m_strSiteSettingsString.ToString();}
			// Appends rather than replaces.
			set{m_strSiteSettingsString.Append(value.ToString());}
		}
		public	long		ConfiguredDataIntervalTicks
		{
			// Get and set ignores defaults
			get{return this.Lgfx.DataInterval.Ticks;}
			set{lgfx.DataInterval = TimeSpan.FromTicks(value);}
		}
		#endregion

		public SM900Site()
		{
		}
	}
}
