/*
 * Holds one logger channel's settings (ID, description, sensor name, measured quantity and its
 * logging functions) and moves them between objects and a channel XML element. LoadXMLData reads
 * the channel attributes, hands an optional custom child section to the overridable
 * LoadChannelXML, and builds one LoggingFunctionConfig per LoggingFunction element using the type
 * from GetLoggingFunctionConfigType. GetXMLData writes the attributes back and merges the logging
 * functions into any existing LoggingFunctions container. It keeps elements whose Type still
 * matches and drops the rest. The owning LoggerConfig must be set before either method runs, since
 * both ask it for the custom section name.
 */
using System;
using System.Collections;
using System.Reflection;
using System.ComponentModel;
using System.Xml;
using DalleRex.CommonData;

namespace DalleRex.CommonData
{
	/// <summary>
	/// Configuration of a single logger channel.
	/// </summary>
	public partial class ChannelConfig : PropertyChangeTracker
	{
		#region Members
		/// <summary>
		/// Channel IDs by index: idToIndex and IndexToID convert between a position in this array
		/// and its ID, so reordering it changes the index of every ID.
		/// </summary>
		public static string[] CHANNEL_IDS = new String[] {"D1a","D1b","A1","D2a","D2b","A2","Off","A3","A4","A5","A6","A7"};
		/// <summary>
		/// Root of the configuration file's XML namespace; the file's namespace is this root, "/" and
		/// the format version.
		/// </summary>
		public const string XML_NAMESPACE = DalleRex.CommonData.LoggingFunction.XML_NAMESPACE_PREFIX;
		/// <summary>
		/// Older channel names, aligned by position with the first six entries of CHANNEL_IDS:
		/// OldStyleIDToIndex("1a") gives 0 and IndexToID(0) gives "D1a", so an old ID converts to a
		/// current one through the shared index.
		/// </summary>
		public static string[] OLD_CHANNEL_IDS = new String[] {"1a","1b","1","2a","2b","2"};
		private string m_strDescription = "";
		private string m_strLoggingFunctionDescription = "";
		
		/// <summary>
		/// Reads the Language resources of this assembly; GetDescription takes the localized
		/// function names from here, while the other lookups in this class use
		/// LoggerConfig.commonDataResourceManager.
		/// </summary>
		private static System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager("DalleRex.CommonData.Language", System.Reflection.Assembly.GetExecutingAssembly());
		/// <summary>
		/// Element names for the container and for each logging function; the singular name also
		/// equals the LoggingFunction property name, so adding it to the ignore list in Init keeps
		/// that property out of change tracking.
		/// </summary>
		private const string XML_LOGGING_FUNCTIONS_SECTION = "LoggingFunctions";
		private const string XML_LOGGING_FUNCTION_SECTION = "LoggingFunction";
		/// <summary>
		/// The function of the channel, for exmaple Temperature or Flow, stored as an enumeration
		/// </summary>
		private LoggingFunctionEnum m_enLoggingFunctionEnum;
		/// <summary>
		/// The logger configuration that owns this channel.
		/// </summary>
		public LoggerConfig LoggerConfig;
		public string ID = "";
		
		/// <summary>
		/// this property returns the description for the channel.
		/// </summary>
		public string Description
		{
			// Text that starts with the localized "srDigital" or "srAnalogue" word has every
			// occurrence of that word replaced by the enum name of LoggingFunction, so the shown
			// text follows the current function; other text is returned unchanged. Digital is
			// tested first.
			get
			{
				if (m_strDescription.StartsWith(LoggerConfig.commonDataResourceManager.GetString("srDigital")))
				{
					return m_strDescription.Replace(LoggerConfig.commonDataResourceManager.GetString("srDigital"),LoggingFunction.ToString());
				}
				else if (m_strDescription.StartsWith(LoggerConfig.commonDataResourceManager.GetString("srAnalogue")))
				{
					return m_strDescription.Replace(LoggerConfig.commonDataResourceManager.GetString("srAnalogue"),LoggingFunction.ToString());
				}
				else
					return m_strDescription;
			}
			set
			{
				m_strDescription = value;
			}
		}
		public string SensorName = "";
		/// <summary>
		/// The function of the channel, for exmaple Temperature or Flow
		/// </summary>
		public LoggingFunctionEnum LoggingFunction
		{
			get
			{
				return m_enLoggingFunctionEnum;
			}
			// Sets the enum and the cached localized description together, so
			// LoggingFunctionDescription follows each new function; before the first assignment it
			// is empty.
			set
			{
				m_enLoggingFunctionEnum = value;
				m_strLoggingFunctionDescription = GetDescription(m_enLoggingFunctionEnum);
			}
		}
		/// <summary>
		/// This is the logging function description
		/// </summary>
		public string LoggingFunctionDescription
		{
			get
			{
				return m_strLoggingFunctionDescription;
			}
		}
		/// <summary>
		/// The collection of Logging functions that may be defined for this channel, for example Min/Max, Flow
		/// </summary>		
		public LoggingFunctionConfigList LoggingFunctions = new LoggingFunctionConfigList();
		/// <summary>
		/// The XML document of the logger configuration
		/// </summary>
		public XmlDocument XMLDocument
		{
			get
			{
				return LoggerConfig.XMLDocument;
			}
		}
		#endregion
		#region Constructors
		public ChannelConfig() : this(null)
		{
		}
		public ChannelConfig(LoggerConfig objLoggerConfig)
		{
			Init(objLoggerConfig);
		}
		/// <summary>
		/// Appends eight names to the inherited ignore list so the snapshot and the dirty check
		/// skip them, then sets the owner and takes the baseline with AcceptChanges. Every public
		/// property declared in this file is on that list.
		/// </summary>
		public void Init(LoggerConfig objLoggerConfig)
		{
			string[] arProperties = new string[m_arPropertiesToIgnore.Length + 8];
			m_arPropertiesToIgnore.CopyTo(arProperties, 0);
			arProperties[m_arPropertiesToIgnore.Length] = "IsDirty";
			arProperties[m_arPropertiesToIgnore.Length + 1] = "XMLDocument";
			arProperties[m_arPropertiesToIgnore.Length + 2] = "ID";
			arProperties[m_arPropertiesToIgnore.Length + 3] = "Description";
			arProperties[m_arPropertiesToIgnore.Length + 4] = "SensorName";
			arProperties[m_arPropertiesToIgnore.Length + 5] = XML_LOGGING_FUNCTION_SECTION;
			arProperties[m_arPropertiesToIgnore.Length + 6] = "LoggingFunctionDescription";
			arProperties[m_arPropertiesToIgnore.Length + 7] = XML_LOGGING_FUNCTIONS_SECTION;
			m_arPropertiesToIgnore = arProperties;
			LoggerConfig = objLoggerConfig;
			AcceptChanges();
		}
		/// <summary>
		/// Argument-array form of Init: acts only when the first element is a LoggerConfig and does
		/// nothing for an empty array or any other first element.
		/// </summary>
		public virtual void Init(object[] args)
		{
			if(args.Length > 0 && args[0] is LoggerConfig)
			{
				Init((LoggerConfig)args[0]);
			}
		}
		#endregion
		#region Public Methods
		/// <summary>
		/// Returns a description
		/// </summary>
		/// <returns></returns>
		public string GetFullDescription()
		{
			// Starts with the localized analogue word and a space only when the ID begins with A,
			// in either case, and the function is Flow; the rest is the function type followed by
			// the ID's tail.
			string strDescription = "";
			if (Char.ToUpper(ID[0]) == 'A' && LoggingFunction == LoggingFunctionEnum.Flow)
				strDescription = strDescription + LoggerConfig.commonDataResourceManager.GetString("srAnalogue") + " ";

			// The tail is the last character, plus the one before it when the last is a lower-case
			// a or b. Trace: "D1a" gives iNumbers 1, iLength 2 and tail "1a"; "A3" gives iNumbers
			// 1, iLength 1 and tail "3".
			int iNumbers = ID.Length-1;
			if (ID[iNumbers] == 'a' || ID[iNumbers] == 'b')
				iNumbers--;
			int iLength = ID.Length-iNumbers;
			strDescription = strDescription + string.Format("{0} {1}", new LoggingFunctionType(LoggingFunction), ID.Substring(ID.Length-iLength));
			return strDescription;
		}
		/// <summary>
		/// Returns the logging function configuration for the type of logging function for the site, Flow for example.
		/// </summary>
		/// <param name="eReadingsType"></param>
		/// <returns></returns>
		public LoggingFunctionConfig GetLoggingFunctionConfig(ReadingsTypeEnum eReadingsType)
		{
			// Returns the first logging function, in list order, whose readings type equals
			// eReadingsType, or null when none matches or the list is empty.
			LoggingFunctionConfig retVal = null;
			foreach (LoggingFunctionConfig objLoggingFunctionConfig in LoggingFunctions)
			{
				if ((ReadingsTypeEnum)objLoggingFunctionConfig.ReadingsType == eReadingsType)
				{
					retVal = objLoggingFunctionConfig;
					break;
				}
			}
			return retVal;
		}
		public	virtual bool GetCustomChannelInfo(string strMessage, ref System.Collections.ArrayList arData)
		{
			return false;
		}

		public static int idToIndex(string a_strID)
		{
			return idToIndex(a_strID, CHANNEL_IDS);
		}

		/// <summary>
		/// Linear, case-insensitive search returning the first matching position or -1; for example
		/// "a1" against CHANNEL_IDS gives 2 and "X9" gives -1.
		/// </summary>
		public static int idToIndex(string a_strID, string[] a_arChannelIDs)
		{
			int iRetVal = -1;
			for (int i = 0; i < a_arChannelIDs.Length; i++)
			{
				if (a_arChannelIDs[i].ToUpper() == a_strID.ToUpper())
				{
					iRetVal = i;
					break;
				}
			}
			return iRetVal;
		}
		public static string IndexToID(int a_intIndex)
		{
			return CHANNEL_IDS[a_intIndex];
		}
		public static int OldStyleIDToIndex(string a_strID)
		{
			return idToIndex(a_strID, OLD_CHANNEL_IDS);
		}
		#endregion
		#region Private Methods
		/// <summary>
		/// Maps the enum to its localized name from this assembly's resources; a value with no case
		/// here gets an empty string.
		/// </summary>
		private string GetDescription(LoggingFunctionEnum a_enLoggingFunctionEnum)
		{
			string strDescription = "";
			switch (a_enLoggingFunctionEnum)
			{
				case LoggingFunctionEnum.ChangeOfState:
					strDescription = resourceManager.GetString("srChangeOfState");
					break;
				case LoggingFunctionEnum.Chlorine:
					strDescription = resourceManager.GetString("srChlorine");
					break;
				case LoggingFunctionEnum.Colour:
					strDescription = resourceManager.GetString("srColour");
					break;
				case LoggingFunctionEnum.Conductivity:
					strDescription = resourceManager.GetString("srConductivity");
					break;
				case LoggingFunctionEnum.Depth:
					strDescription = resourceManager.GetString("srDepth");
					break;
				case LoggingFunctionEnum.DissolvedOxygen:
					strDescription = resourceManager.GetString("srDissolvedOxygen");
					break;
				case LoggingFunctionEnum.Flow:
					strDescription = resourceManager.GetString("srFlow");
					break;
				case LoggingFunctionEnum.Height:
					strDescription = resourceManager.GetString("srHeight");
					break;
				case LoggingFunctionEnum.None:
					strDescription = resourceManager.GetString("srNone");
					break;
				case LoggingFunctionEnum.pH:
					strDescription = resourceManager.GetString("srPH");
					break;
				case LoggingFunctionEnum.Pressure:
					strDescription = resourceManager.GetString("srPressure");
					break;
				case LoggingFunctionEnum.Rainfall:
					strDescription = resourceManager.GetString("srRainfall");
					break;
				case LoggingFunctionEnum.REDOX:
					strDescription = resourceManager.GetString("srREDOX");
					break;
				case LoggingFunctionEnum.Temperature:
					strDescription = resourceManager.GetString("srTemperature");
					break;
				case LoggingFunctionEnum.Turbidity:
					strDescription = resourceManager.GetString("srTurbidity");
					break;
				case LoggingFunctionEnum.Unknown:
					strDescription = resourceManager.GetString("srUnknown");
					break;
				case LoggingFunctionEnum.Volume:
					strDescription = resourceManager.GetString("srVolume");
					break;
			}
			return strDescription;
		}

		#region Serialization routines
		#region LoadXMLData
		/// <summary>
		/// Factory hook for LoadXMLData: the returned type is created with Activator and this
		/// channel as the only constructor argument, so an override must return a
		/// LoggingFunctionConfig subtype with such a constructor.
		/// </summary>
		public virtual Type GetLoggingFunctionConfigType()
		{
			return typeof(LoggingFunctionConfig);
		}

		/// <summary>
		/// Hook that receives the channel's custom section on load; its result becomes the result
		/// of LoadXMLData.
		/// </summary>
		protected	virtual bool LoadChannelXML(XmlElement objChannelConfigNode)
		{
			return true;
		}
		private XmlElement GetChildElement(string name, XmlElement elParent)
		{
			foreach (XmlNode node in elParent.ChildNodes)
			{
				if (node is XmlElement && node.Name == name)
					return node as XmlElement;
			}
			return null;
		}
		public bool LoadXMLData(XmlElement objChannelXmlElement)
		{
			bool retVal = true;
			// Each attribute falls back to a localized message text when missing. ID is trimmed;
			// Description is stored raw through its setter.
			ID = LoggerConfig.GetXMLAttributeString(objChannelXmlElement,"id", LoggerConfig.commonDataResourceManager.GetString("srNoIDFoundForChannel")).Trim();
			Description = LoggerConfig.GetXMLAttributeString(objChannelXmlElement,"Description", LoggerConfig.commonDataResourceManager.GetString("srNoDescriptionFoundForChannel"));
			SensorName = LoggerConfig.GetXMLAttributeString(objChannelXmlElement,"SensorName", LoggerConfig.commonDataResourceManager.GetString("srNoSensorNameFoundForSite"));
			// Goes through the property setter so LoggingFunctionDescription is refreshed;
			// Enum.Parse here is case-sensitive and throws for text that names no member.
			LoggingFunction = (LoggingFunctionEnum)Enum.Parse(typeof(LoggingFunctionEnum), LoggerConfig.GetXMLAttributeString(objChannelXmlElement, "MeasurementType", LoggerConfig.commonDataResourceManager.GetString("srNoMeasurementTypeFoundForSite")));
			// The custom section is only looked for among direct children, and an empty section
			// name skips it.
			if (LoggerConfig.GetCustomSectionName().Length > 0)
			{
				XmlElement newChild = GetChildElement(LoggerConfig.GetCustomSectionName(), objChannelXmlElement);
				if (newChild != null)
				{
					retVal = LoadChannelXML(newChild);
				}
			}
			// GetElementsByTagName searches all descendants, so LoggingFunction elements are found
			// inside the LoggingFunctions container. A function whose own load returns false is
			// left out without changing this method's result.
			foreach (XmlElement objLoggingFunctionXmlNode in objChannelXmlElement.GetElementsByTagName(XML_LOGGING_FUNCTION_SECTION))
			{
				LoggingFunctionConfig objLoggingFunction = Activator.CreateInstance(GetLoggingFunctionConfigType(), new object[] {this}) as LoggingFunctionConfig;
				if (objLoggingFunction.LoadXMLData(objLoggingFunctionXmlNode))
					LoggingFunctions.Add(objLoggingFunction);
			}
			return retVal;
		}
		#endregion	
			
		#region SaveXMLData
		protected virtual bool SaveChannelXML(XmlElement objChannelConfigElement)
		{
			return true;
		}
		/// <summary>
		/// Writes attributes, then the custom section, then merges logging functions into the
		/// existing XML so content this class does not write survives. Returns false only when
		/// SaveChannelXML does.
		/// </summary>
		public bool GetXMLData(XmlElement objChannelXmlElement)
		{
			bool retVal = true;
			objChannelXmlElement.SetAttribute("id", this.ID);
			// Saves through the getter, so the substituted text is written, not the raw stored
			// description.
			objChannelXmlElement.SetAttribute("Description", this.Description);
			objChannelXmlElement.SetAttribute("SensorName", this.SensorName);
			objChannelXmlElement.SetAttribute("MeasurementType", this.LoggingFunction.ToString());
			if (LoggerConfig.GetCustomSectionName().Length > 0)
			{
				// Every direct child with the custom section name is dropped before a fresh one,
				// in the channel's namespace, is handed to SaveChannelXML; if the hook adds no
				// attributes and no content, the empty section is removed again.
				string strSectionXPath = string.Format("./*[name()='{0}']", LoggerConfig.GetCustomSectionName());
				foreach(XmlElement xelCustomSection in objChannelXmlElement.SelectNodes(strSectionXPath))
				{
					objChannelXmlElement.RemoveChild(xelCustomSection);
				}
				XmlElement objCustomXmlSection = objChannelXmlElement.AppendChild(XMLDocument.CreateElement(LoggerConfig.GetCustomSectionName(), objChannelXmlElement.NamespaceURI)) as XmlElement;
				retVal = retVal && SaveChannelXML(objCustomXmlSection);
				if (!objCustomXmlSection.HasAttributes && objCustomXmlSection.IsEmpty)
				{
					objChannelXmlElement.RemoveChild(objCustomXmlSection);
				}
			}
			// Runs when there are functions to save or a LoggingFunctions element exists anywhere
			// below, so an emptied list still clears stale entries.
			if (LoggingFunctions.Count > 0 || objChannelXmlElement.GetElementsByTagName(XML_LOGGING_FUNCTIONS_SECTION).Count > 0)
			{
				XmlNodeList xnlLoggingFunctions = objChannelXmlElement.GetElementsByTagName(XML_LOGGING_FUNCTIONS_SECTION);
				XmlElement objLoggingFunctionsXmlElement = null;
				bool blnAppendLoggingFunctions = false;
				if (xnlLoggingFunctions.Count == 0)
				{
					objLoggingFunctionsXmlElement = XMLDocument.CreateElement(XML_LOGGING_FUNCTIONS_SECTION);
					blnAppendLoggingFunctions = true;
				}
				else
				{
					objLoggingFunctionsXmlElement = (XmlElement)xnlLoggingFunctions.Item(0);
					XmlNodeList xnlExistingLoggingFunctions = objLoggingFunctionsXmlElement.GetElementsByTagName(XML_LOGGING_FUNCTION_SECTION);
					// Unmatched elements are collected first and removed afterwards, because the
					// list from GetElementsByTagName is live and removing inside the loop would
					// skip elements. An element is kept when its Type attribute equals some
					// function's ReadingsType.ToString(true).
					ArrayList arLoggingFunctions = new ArrayList();
					foreach (XmlElement xelExisting in xnlExistingLoggingFunctions)
					{
						string value = xelExisting.GetAttribute("Type");
						bool blnFound = false;
						foreach (LoggingFunctionConfig objLoggingFunctionConfig in LoggingFunctions)
						{
							if (objLoggingFunctionConfig.ReadingsType.ToString(true).Equals(value))
							{
								blnFound = true;
								break;
							}
						}
						if (!blnFound)
							arLoggingFunctions.Add(xelExisting);
					}
					foreach (XmlElement xelExisting in arLoggingFunctions)
					{
						objLoggingFunctionsXmlElement.RemoveChild(xelExisting);
					}
				}

				foreach (LoggingFunctionConfig objLoggingFunctionConfig in LoggingFunctions)
				{
					bool blnAppendElement = false;
					XmlElement objLoggingFunctionXmlElement = null;
					// Reuses the first existing element whose Type matches this function so its
					// other content is kept; otherwise a new element is created.
					foreach (XmlElement objExistingLoggingFunctionXmlElement in objLoggingFunctionsXmlElement.GetElementsByTagName(XML_LOGGING_FUNCTION_SECTION))
					{
						string value = objExistingLoggingFunctionXmlElement.GetAttribute("Type");
						if (objLoggingFunctionConfig.ReadingsType.ToString(true).Equals(value))
						{
							objLoggingFunctionXmlElement = objExistingLoggingFunctionXmlElement;
							break;
						}
					}

					if (objLoggingFunctionXmlElement == null)
					{
						objLoggingFunctionXmlElement = XMLDocument.CreateElement(XML_LOGGING_FUNCTION_SECTION);
						blnAppendElement = true;
					}
					// The non-short-circuit & makes GetXMLData run for reused elements too; only a
					// new element whose write returned true is appended.
					if (objLoggingFunctionConfig.GetXMLData(objLoggingFunctionXmlElement) & blnAppendElement)
					{
						objLoggingFunctionsXmlElement.AppendChild(objLoggingFunctionXmlElement);
					}
				}
				// A newly created LoggingFunctions container is attached only after it has been
				// filled. When the list is empty, the existing LoggingFunction elements are
				// removed above.
				if (blnAppendLoggingFunctions)
				{
					objChannelXmlElement.AppendChild(objLoggingFunctionsXmlElement);
				}
			}
			return retVal;
		}
		#endregion
		#endregion
		#endregion
	}
}
