using System;
using System.Xml;

using DalleRex.CommonData;

namespace Valmebex.SLI
{
	/// <summary>
	/// Summary description for SLILoggerConfig.
	/// </summary>
	public class SLILoggerConfig : DalleRex.CommonData.LoggerConfig
	{
		public SLILoggerConfig()
		{
			
		}

		/// <summary>
		/// Only a site object is accepted; any other object type throws, so the name copied in is
		/// always a site name.
		/// </summary>
		public SLILoggerConfig(DalleRex.CommonData.PWObject objPWObject)
		{
			if(objPWObject.DataObjectType == DalleRex.CommonData.ObjectType.Site)
				this.SiteName = objPWObject.Name;
			else
				throw new Exception("Not a site object");
		}

		#region Abstract Method Overrides
		/// <summary>
		/// Channels of an SLI config are SLIChannelConfig objects.
		/// </summary>
		public override Type GetChannelConfigType()
		{
			return typeof(SLIChannelConfig);
		}

		/// <summary>
		/// Names the custom XML section this config reads and writes.
		/// </summary>
		public override String GetCustomSectionName()
		{
			return "SLI";
		}

		/// <summary>
        /// Save this class to the correct section of the XML passed in
		/// </summary>
		/// <param name="objSLIXMLElement"></param>
		protected override void SaveXMLLoggerConfigSection(XmlElement objSLIXMLElement)
		{
			objSLIXMLElement.SetAttribute("SiteID", this.SiteID);
		}

		/// <summary>
        /// Load this class from the correct section of the XML passed in
        /// It should be safe to assume that objSLIXMLElement points to the correct section
        /// so no need to specify name
		/// </summary>
		/// <param name="objSLIXMLElement"></param>
		protected override void LoadXMLLoggerConfigSection(XmlElement objSLIXMLElement)
		{
			this.SiteID = GetXMLAttributeString(objSLIXMLElement, "SiteID", "");
		}
		#endregion

	}
}
