/*
 * Holds one event rule of a logging function and moves it to and from an Event XML element. The
 * rule is a type with high and low thresholds, a deadband and an alarm flag. LoadXMLData reads
 * only for configuration version 1.03 or later and wraps parse failures in LoggedDataException
 * naming the site and channel. GetXMLData writes only the attributes the event type uses. Both
 * pass an optional custom section to overridable hooks.
 */
using System;
using System.Collections;
using System.Xml;
using System.Globalization;
using DalleRex.CommonData;
using DalleRex.CommonLib;

namespace DalleRex.CommonData
{
	/// <summary>
	/// Configuration of an event on a logging function.
	/// </summary>
	public partial class EventConfig : PropertyChangeTracker
	{
		private static LanguageConversion lc = new LanguageConversion();
		public readonly LoggingFunctionConfig LoggingFunctionConfig;
		public EventSetupType EventType;
		public double HighThreshold;
		public double LowThreshold;
		public double Deadband;
		public bool Alarm;
		

		/// <summary>
		/// Alias for HighThreshold, for single-threshold events.
		/// </summary>
		public double Threshold
		{
			get
			{
				return HighThreshold;
			}
			set
			{
				HighThreshold = value;
			}
		}
		public XmlDocument XMLDocument
		{
			get
			{
				return LoggingFunctionConfig.XMLDocument;
			}
		}

		public EventConfig() : this(EventSetupType.NotSet, 0.0, 0.0, 0.0, false)
		{
		}

		/// <summary>
		/// Leaves LoggingFunctionConfig null, and being readonly it cannot be set later;
		/// LoadXMLData and XMLDocument need it, while GetXMLData checks for it.
		/// </summary>
		public EventConfig(EventSetupType eEventType, double dHighThreshold, double dLowThreshold, double dDeadband, bool bAlarm)
		{
			EventType = eEventType;
			HighThreshold = dHighThreshold;
			LowThreshold = dLowThreshold;
			Deadband = dDeadband;
			Alarm = bAlarm;
		}
		public EventConfig(LoggingFunctionConfig objLoggingFunctionConfig) : this(objLoggingFunctionConfig, EventSetupType.NotSet, 0.0, 0.0, 0.0, false)
		{
		}

		public EventConfig(LoggingFunctionConfig objLoggingFunctionConfig, EventSetupType eEventType, double dHighThreshold, double dLowThreshold, double dDeadband, bool bAlarm)
		{
			LoggingFunctionConfig = objLoggingFunctionConfig;
			EventType = eEventType;
			HighThreshold = dHighThreshold;
			LowThreshold = dLowThreshold;
			Deadband = dDeadband;
			Alarm = bAlarm;
		}
		public	virtual bool GetCustomEventInfo(string strMessage, ref System.Collections.ArrayList arData)
		{
			return false;
		}

		protected	virtual bool LoadEventXML(XmlElement objEventConfigNode)
		{
			return true;
		}

		/// <summary>
		/// Parses with NumberStyles.Any and the LanguageConversion number format. On failure,
		/// "Infinity" or "NaN" in any case become PositiveInfinity or NaN, and any other text
		/// yields 0.0, for example "abc" gives 0.0.
		/// </summary>
		public static double ParseDouble(string strValue)
		{
			double dVal = 0.0;
			if (!double.TryParse(strValue, NumberStyles.Any, lc.NumberFormat, out dVal))
			{
				if (strValue.ToUpper() == "INFINITY")
					dVal = Double.PositiveInfinity;
				else if (strValue.ToUpper() == "NAN")
					dVal = Double.NaN;
			}
			return dVal;
		}
		public bool LoadXMLData(XmlElement objEventXmlElement)
		{
			bool retVal = true;
			// Below version 1.03 nothing is read, the constructor values stay, and true is
			// returned.
			if (LoggingFunctionConfig.ChannelConfig.LoggerConfig.ConfigVersion >= 1.03)
			{
				try
				{
					// Type is required; the others overwrite the current values only when present.
					// Any failure here, including bool.Parse on text other than true or false, is
					// rethrown as LoggedDataException.
					EventType = (EventSetupType)Enum.Parse(typeof(EventSetupType), LoggerConfig.GetXMLAttributeString(objEventXmlElement, "Type", LoggerConfig.commonDataResourceManager.GetString("srNoTypeFoundForEvent")));
					if (objEventXmlElement.HasAttribute("HighThreshold"))
						HighThreshold = EventConfig.ParseDouble(LoggerConfig.GetXMLAttributeString(objEventXmlElement, "HighThreshold", ""));
					if (objEventXmlElement.HasAttribute("LowThreshold"))
						LowThreshold = EventConfig.ParseDouble(LoggerConfig.GetXMLAttributeString(objEventXmlElement, "LowThreshold", ""));
					if (objEventXmlElement.HasAttribute("Deadband"))
						Deadband = EventConfig.ParseDouble(LoggerConfig.GetXMLAttributeString(objEventXmlElement, "Deadband", ""));
					if (objEventXmlElement.HasAttribute("Alarm"))
						Alarm = bool.Parse(LoggerConfig.GetXMLAttributeString(objEventXmlElement, "Alarm", ""));
				}
				catch (Exception ex)
				{
					throw new LoggedDataException(string.Format("{0} - {1}\n{2} {3}", 
						this.LoggingFunctionConfig.ChannelConfig.LoggerConfig.SiteName, this.LoggingFunctionConfig.ChannelConfig.Description,
						this.EventType.ToString(), LoggerConfig.commonDataResourceManager.GetString("srSetupXMLEventError")), ex);
				}

				if (LoggingFunctionConfig.ChannelConfig.LoggerConfig.GetCustomSectionName().Length > 0)
				{
					// Takes the first descendant with the custom section name.
					XmlNodeList objCustomSectionXmlNode = objEventXmlElement.GetElementsByTagName(LoggingFunctionConfig.ChannelConfig.LoggerConfig.GetCustomSectionName());
					if (objCustomSectionXmlNode.Count > 0)
					{
						retVal = retVal && LoadEventXML((XmlElement)objCustomSectionXmlNode[0]);
					}
				}
			}
			return retVal;
		}

		protected virtual bool SaveEventXML(XmlElement objEventConfigElement)
		{
			return true;
		}
		public bool GetXMLData(XmlElement objEventXmlElement)
		{
			bool retVal = true;
			objEventXmlElement.SetAttribute("Type", EventType.ToString());
			// GreaterThanThreshold writes HighThreshold, LowerThanThreshold writes LowThreshold,
			// OutsideThresholds writes both, and those three also write Deadband and Alarm; other
			// types write only Type. Values are rounded to two decimals, for example 1.236 becomes
			// 1.24 in the current culture's format.
			bool blnParameters =  EventType==EventSetupType.GreaterThanThreshold || EventType==EventSetupType.LowerThanThreshold || EventType==EventSetupType.OutsideThresholds;
			if (EventType==EventSetupType.GreaterThanThreshold || EventType==EventSetupType.OutsideThresholds)
				objEventXmlElement.SetAttribute("HighThreshold", HighThreshold.ToString("F2"));
			if (EventType==EventSetupType.LowerThanThreshold || EventType==EventSetupType.OutsideThresholds)
				objEventXmlElement.SetAttribute("LowThreshold", LowThreshold.ToString("F2"));
			if (blnParameters)
			{
				objEventXmlElement.SetAttribute("Deadband", Deadband.ToString("F2"));
				objEventXmlElement.SetAttribute("Alarm", Alarm.ToString());
			}
			// The first existing custom section is replaced by a fresh one for SaveEventXML, whose
			// result is ignored, and removed again if left without attributes or content; the
			// method returns true in every case.
			if (LoggingFunctionConfig != null && LoggingFunctionConfig.ChannelConfig.LoggerConfig.GetCustomSectionName().Length > 0)
			{
				XmlNodeList xnlCustomSections = objEventXmlElement.GetElementsByTagName(LoggingFunctionConfig.ChannelConfig.LoggerConfig.GetCustomSectionName());
				if (xnlCustomSections.Count > 0)
				{
					objEventXmlElement.RemoveChild(xnlCustomSections[0]);
				}
				XmlElement objCustomXmlSection = objEventXmlElement.AppendChild(XMLDocument.CreateElement(LoggingFunctionConfig.ChannelConfig.LoggerConfig.GetCustomSectionName())) as XmlElement;
				SaveEventXML(objCustomXmlSection);
				if (!objCustomXmlSection.HasAttributes && objCustomXmlSection.IsEmpty)
				{
					objEventXmlElement.RemoveChild(objCustomXmlSection);
				}
			}
			return retVal;
		}
	}
}
