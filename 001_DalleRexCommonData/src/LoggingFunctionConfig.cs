/*
 * Holds one logging function of a channel and moves it to and from a LoggingFunction XML element.
 * The function has a readings type, units, a sampling interval and an event list. LoadXMLData
 * reads the attributes; at configuration version 1.03 or later it builds events through the type
 * from GetEventConfigType, then passes any custom section to an overridable hook. GetXMLData
 * writes the attributes and rebuilds the Events section from the list.
 */
using System;
using System.Collections;
using System.Xml;
using DalleRex.CommonData;

namespace DalleRex.CommonData
{
	/// <summary>
	/// Configuration of a logging function on a channel.
	/// </summary>
	public class LoggingFunctionConfig : PropertyChangeTracker
	{
		private const string XML_EVENTS_SECTION = "Events";
		private const string XML_EVENT_SECTION = "Event";

		public ReadingsType ReadingsType = new ReadingsType(ReadingsTypeEnum.Unknown);
		public DataUnitsType DataUnits = new DataUnitsType(DataUnitsEnum.Unknown);
		public TimeSpan DataInterval;
		public readonly ChannelConfig ChannelConfig;
		/// <summary>
		/// Zero intervals are accepted unless this is set to false before LoadXMLData runs.
		/// </summary>
		public bool AllowZeroInterval = true;
		public EventConfigList Events = new EventConfigList();
		public XmlDocument XMLDocument
		{
			get
			{
				return ChannelConfig.XMLDocument;
			}
		}

		public LoggingFunctionConfig(ChannelConfig objChannelConfig)
		{
			ChannelConfig = objChannelConfig;
		}
		public	virtual bool GetCustomLoggingFunctionInfo(string strMessage, ref System.Collections.ArrayList arData)
		{
			return false;
		}

		public virtual Type GetEventConfigType()
		{
			return typeof(EventConfig);
		}
		protected	virtual bool LoadLoggingFunctionXML(XmlElement objLoggingFunctionConfigNode)
		{
			return true;
		}
		public bool LoadXMLData(XmlElement objLoggingFunctionXmlElement)
		{
			bool retVal = true;
			ReadingsType = ReadingsType.Parse(LoggerConfig.GetXMLAttributeString(objLoggingFunctionXmlElement, "Type", LoggerConfig.commonDataResourceManager.GetString("srNoTypeFoundForLoggerConfig")));
			try
			{
				// Unreadable units fall back to Unknown instead of failing the load.
				DataUnits = DataUnitsType.Parse(LoggerConfig.GetXMLAttributeString(objLoggingFunctionXmlElement,"MeasUnits", LoggerConfig.commonDataResourceManager.GetString("srNoUnitsFoundForLoggerConfig")), true);
			}
			catch
			{
				this.DataUnits = new DataUnitsType(DataUnitsEnum.Unknown);
			}
			string strDataInterval = LoggerConfig.GetXMLAttributeString(objLoggingFunctionXmlElement,"Interval", LoggerConfig.commonDataResourceManager.GetString("srNoIntervalFoundForLoggerConfig"));
			try
			{
				DataInterval = TimeSpan.FromSeconds(Convert.ToDouble(strDataInterval));
			}
			catch (Exception ex)
			{
				throw new LoggedDataException(string.Format("{0} {1}",ChannelConfig.LoggerConfig.SiteName,LoggerConfig.commonDataResourceManager.GetString("srDataIntervalInvalid")), ex);
			}

			// The check rounds to whole microseconds, so 0.0000004 seconds (0.4 microseconds)
			// counts as zero.
			if (Convert.ToInt64(DataInterval.TotalMilliseconds*1000) == 0 && AllowZeroInterval == false)
			{
				throw new LoggedDataException(string.Format("{0} {1}",ChannelConfig.LoggerConfig.SiteName,LoggerConfig.commonDataResourceManager.GetString("srDataIntervalMustBeGreater")));
			}
			if (ChannelConfig.LoggerConfig.ConfigVersion >= 1.03)
			{
				foreach (XmlElement objEventXmlElement in objLoggingFunctionXmlElement.GetElementsByTagName(XML_EVENT_SECTION))
				{
					// Above version 1.03 every Event element is loaded; at exactly 1.03 only those
					// with a Type attribute. The search covers all descendants.
					if (ChannelConfig.LoggerConfig.ConfigVersion > 1.03 || objEventXmlElement.HasAttribute("Type"))
					{
						// The event type is created with this function as its only constructor
						// argument, so an override of GetEventConfigType needs such a constructor.
						EventConfig objEventConfig = Activator.CreateInstance(GetEventConfigType(), new object[] {this}) as EventConfig;
						if (objEventConfig.LoadXMLData(objEventXmlElement))
							Events.Add(objEventConfig);
					}
				}
			}
			if (ChannelConfig.LoggerConfig.GetCustomSectionName().Length > 0)
			{
				XmlNodeList objCustomSectionXmlNode = objLoggingFunctionXmlElement.GetElementsByTagName(ChannelConfig.LoggerConfig.GetCustomSectionName());
				if (objCustomSectionXmlNode.Count > 0)
				{
					retVal = retVal && LoadLoggingFunctionXML((XmlElement)objCustomSectionXmlNode[0]);
				}
			}

			return retVal;
		}

		protected virtual bool SaveLoggingFunctionXML(XmlElement objLoggingFunctionConfigElement)
		{
			return true;
		}
		public bool GetXMLData(XmlElement objLoggingFunctionXmlElement)
		{
			// Returns true in every case; the result of SaveLoggingFunctionXML is not used.
			bool retVal = true;
			objLoggingFunctionXmlElement.SetAttribute("Type", ReadingsType.ToString(true));
			objLoggingFunctionXmlElement.SetAttribute("MeasUnits", DataUnits.ToString(true));
			// Interval goes back out as seconds, for example 90 seconds as "90", the unit
			// LoadXMLData reads.
			objLoggingFunctionXmlElement.SetAttribute("Interval", DataInterval.TotalSeconds.ToString());
			if (ChannelConfig.LoggerConfig.GetCustomSectionName().Length > 0)
			{
				XmlNodeList xnlCustomSections = objLoggingFunctionXmlElement.GetElementsByTagName(ChannelConfig.LoggerConfig.GetCustomSectionName());
				if (xnlCustomSections.Count > 0)
				{
					objLoggingFunctionXmlElement.RemoveChild(xnlCustomSections[0]);
				}
				XmlElement objCustomXmlSection = objLoggingFunctionXmlElement.AppendChild(XMLDocument.CreateElement(ChannelConfig.LoggerConfig.GetCustomSectionName())) as XmlElement;
				SaveLoggingFunctionXML(objCustomXmlSection);
				if (!objCustomXmlSection.HasAttributes && objCustomXmlSection.IsEmpty)
				{
					objLoggingFunctionXmlElement.RemoveChild(objCustomXmlSection);
				}
			}
			// The first Events element anywhere below is removed and rebuilt from the list, so an
			// empty list leaves no Events section; an event whose GetXMLData returns false is left
			// out.
			XmlNodeList xnlEventsSections = objLoggingFunctionXmlElement.GetElementsByTagName(XML_EVENTS_SECTION);
			if (xnlEventsSections.Count > 0)
			{
				xnlEventsSections[0].ParentNode.RemoveChild(xnlEventsSections[0]);
			}
			if (Events.Count > 0)
			{
				XmlElement objEventsXmlElement = XMLDocument.CreateElement(XML_EVENTS_SECTION);

				foreach (EventConfig objEventConfig in Events)
				{
					XmlElement objEventXmlElement = XMLDocument.CreateElement(XML_EVENT_SECTION);
					if (objEventConfig.GetXMLData(objEventXmlElement))
						objEventsXmlElement.AppendChild(objEventXmlElement);
				}
				objLoggingFunctionXmlElement.AppendChild(objEventsXmlElement);
			}
			return retVal;
		}
	}
}
