using System.Resources;
using System.Reflection;

namespace DalleRex.CommonData
{
	/// <summary>
	/// Interface to Language Resource Manager object. Instantiates the object "on the fly".
	/// </summary>
	public class Language  
	{
		#region Accessors
		#region Resource Manager 
		/// <summary>
		/// Interface to Resource Manager. 
		/// Instantiates internal Resource Manager object "on the fly",
		/// ie. if reference not set instantiates object and returns reference.
		/// </summary>
		static public CommonLib.ResExtManager ResourceManager
		{
			// Created on first use from the "Engineer.Language" resources of the entry assembly;
			// there is no locking, so two threads may both create one.
			get {return Language.getResourceManagerInstance();}
		}
		#endregion
		/// <summary>
		/// Labels of this assembly's Language resources.
		/// </summary>
		public static string srDeltaSeries
		{
			get {return LoggerConfig.commonDataResourceManager.GetString("srDeltaSeries");}
		}
		public static string srMob
		{
			get {return LoggerConfig.commonDataResourceManager.GetString("srMob");}
		}
		public static string srSiteID
		{
			get {return LoggerConfig.commonDataResourceManager.GetString("srSiteID");}
		}
		public static string srSerial
		{
			get {return LoggerConfig.commonDataResourceManager.GetString("srSerial");}
		}
		#endregion
		#region Private
		private static CommonLib.ResExtManager            m_objResourceManager;
		#endregion

		/// <summary>
		/// Finction as an interface to Resource Manager. 
		/// Instantiates internal Resource Manager object "on the fly",
		///  ie. if reference not set instantiates object and returns reference.
		/// </summary>
		public static CommonLib.ResExtManager getResourceManagerInstance()
		{
			// GetEntryAssembly can be null when the code is hosted by unmanaged code.
			if (m_objResourceManager == null)
			{
				m_objResourceManager = new CommonLib.ResExtManager("Engineer.Language", Assembly.GetEntryAssembly());
			}
			return m_objResourceManager;
		}
	}
}
