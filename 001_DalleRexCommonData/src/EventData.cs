using System;
using System.Xml;
using System.ComponentModel;
using System.Collections;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using Valmebex.Utilities;
using System.Resources;
using System.Threading;
using DalleRex.CommonLib;
 
namespace DalleRex.CommonData
{
	///----------------------------<summary>
	///  Class containing information about the site
	///</summary>
	public class EventData
	{
		internal static ResourceManagerEx resMan = new ResourceManagerEx("DalleRex.CommonData.Language", Assembly.GetExecutingAssembly());

		public const string DEFAULT_CULTURE		= "en-GB";
		public const string CHANNEL				= "Channel";

		private const double XML_VERSION		= 1.01;
		private const string XML_HEADER			= "PWEML";

		public static string m_strDefaultEventsDescription = resMan.GetString("srEvents");

		private string ERROR_MESSAGE_FORMAT;

		private ArrayList m_arEventDataBlocks = new ArrayList();

		private DateTime m_dtStart				= new DateTime(2099, 1, 1);
		private DateTime m_dtEnd				= new DateTime(1976, 1, 1);
		private	string m_SiteName				= "";
		private string m_strFullDescription	= m_strDefaultEventsDescription;

		private LanguageConversion lcConversion	= new LanguageConversion();
		
		public EventData() : this(new ArrayList(), EventDataBlockTypes.All, "")
		{
		}

		//
		///-------------------------<summary>
		/// Add a single event data entry
		///</summary>
		///
		///-------------------------<param name="a_arEventDataEntries">
		///Type event data entry
		///</param>
		///
		public EventData(ArrayList a_arEventDataEntries) : this(a_arEventDataEntries, EventDataBlockTypes.Generic, "")
		{
		}

		/// <summary>
		/// Creates the event data from a list of event entries.
		/// </summary>
		/// <param name="a_arEventDataEntries">a_arEventDataEntries</param>
		/// <param name="eType">eType</param>
		/// <param name="a_strChannel">a_strChannel</param>
		public EventData(ArrayList a_arEventDataEntries, EventDataBlockTypes eType, string a_strChannel)
		{
			// A null or empty list creates no block.
			if(a_arEventDataEntries != null && a_arEventDataEntries.Count > 0)
			{
				// The All type only selects blocks and cannot label stored data, so it is
				// rejected.
				if(eType == EventDataBlockTypes.All)
				{
					throw new Exception("Cannot add new data of type all");
				}
				else
				{
					EventDataBlock objNewEventDataBlock = new EventDataBlock(a_arEventDataEntries, eType);
					objNewEventDataBlock.ExtraParameters.Add(CHANNEL, a_strChannel);

					SetEventDataBlock(objNewEventDataBlock);
				}
			}
			ERROR_MESSAGE_FORMAT = resMan.GetString("srNoEventDataFound");
		}

		/// ///--------------------<summary>
		/// Gets the Event Data Block list
		///</summary>
		///
		///--------------------<returns>
		///An ArrayList containing objects of type DalleRex.CommonData.EventsDataBlock
		///</returns>
		///
		public ArrayList EventDataBlocks
		{
			get { return m_arEventDataBlocks; }
		}

		/// ///--------------------<summary>
		/// Gets whether EventData is empty
		///</summary>
		///
		///--------------------<returns>
		///bool
		///</returns>
		///
		public bool IsEmpty
		{
			get
			{
				bool bIsEmpty = true;  

				foreach(EventDataBlock eventBlock in EventDataBlocks)
				{
					if(eventBlock.EventDataEntries.Count > 0)
					{
						bIsEmpty = false;
						break;
					}
				}
				return bIsEmpty;
			}
		}

		///-------------------------<summary>
		/// Add and log a single event
		///</summary>
		///
		///-------------------------<param name="evt">
		///The event to be logged
		///</param>
		///-------------------------<param name="type">
		///The event type
		///</param>
		///<returns>
		///The block the event was added to
		///</returns>
		/// 
		public EventDataBlock AddEvent(ChangeOfStateEventEntry evt, EventDataBlockTypes type)
		{
            EventDataBlock objEventDataBlock = GetEventDataBlock(type, evt.Channel);
            if (objEventDataBlock == null)
            {
                objEventDataBlock = new EventDataBlock(type);
                m_arEventDataBlocks.Add(objEventDataBlock);
                if (objEventDataBlock.EventDataEntries == null)
                {
                    objEventDataBlock.EventDataEntries = new ArrayList();
                }
                objEventDataBlock.ExtraParameters.Add(CHANNEL, evt.Channel);
            }

            objEventDataBlock.EventDataEntries.Add(evt);
			
            return objEventDataBlock;
		}

		/// v1.0 createads Data .
		/// <param name="a_lstEventData">The events data.</param>
		public void AddEventDataBlock(ArrayList a_lstEventData)
		{
		    AddEventDataBlock(a_lstEventData, null);
		}

		/// v1.0 createads Data .
		/// <param name="a_lstEventData">The events data.</param>
		/// <param name="objExtraParameters">Extra parameters.</param>
		public void AddEventDataBlock(ArrayList a_lstEventData, StringDictionary objExtraParameters)
		{
		    foreach(EventEntry evt in a_lstEventData)
		    {
				EventDataBlockTypes eType = EventDataBlockTypes.Generic;
				EventDataBlock objEventDataBlock = null;
				// Need to add the specific block type so the graphs work correctly for filters
				string strChannel = "";
				if(evt is ChannelEventEntry)
                    strChannel = ((ChannelEventEntry)evt).Channel;

				if(evt is ChangeOfStateEventEntry)
				{
					eType = ((ChangeOfStateEventEntry)evt).DataBlockType;
				}
				// Each event goes to the block for its type and channel, which is created if
				// needed. Events without a channel go to the block with an empty channel.
				objEventDataBlock = GetEventDataBlockEx(eType, strChannel);
				objEventDataBlock.AddParameters(objExtraParameters);
				if(!(evt is ChannelEventEntry))
				    objEventDataBlock.ExtraParameters[CHANNEL] = "";
				objEventDataBlock.AddEvent(evt);
			
				// Check start and end time
				if(evt.EventTime < m_dtStart)
				{
					m_dtStart = evt.EventTime;
				}
				if(evt.EventTime > m_dtEnd)
				{
					m_dtEnd = evt.EventTime;
				}
		    }
		}
		
		/// v1.0 createads Data .
		/// <param name="a_objEventData">eventData</param>
		public void AddEventDataBlock(EventData a_objEventData)
		{
			foreach(EventDataBlock objEventDataBlock in a_objEventData.EventDataBlocks)
			{
				string strChannel = null;
				if(objEventDataBlock.ExtraParameters.ContainsKey(CHANNEL))
				{
					strChannel = objEventDataBlock.ExtraParameters[CHANNEL];
				}
				
				AddEventDataBlock(objEventDataBlock.EventDataEntries, objEventDataBlock.ExtraParameters);
			}
		}

		/// <summary>
		/// Gets or sets the site name.
		/// </summary>
		/// <value>The name.</value>
		public string SiteName
		{
			get
			{
				return m_SiteName; 
			}
			set
			{
				m_SiteName = value;
			}
		}

		public string FullDescription
		{
            get
            {
                return m_strFullDescription;
            }
            set
            {
                m_strFullDescription = value;
            }
        }

		/// <summary>
		/// Gets or sets the time of the earliest event.
		/// </summary>
		public DateTime StartDate
		{
			get
			{
				return m_dtStart;
			}
			set
			{
				m_dtStart = value;
			}
		}

		/// <summary>
		/// Gets or sets the time of the latest event.
		/// </summary>
		public DateTime EndDate
		{
			get
			{
				return m_dtEnd;
			}
			set
			{
				m_dtEnd = value;
			}
		}

		///<summary>
		///Gets list of events in the default EventDataBlock
		///</summary>
		///
		public ArrayList DefaultEventDataEntries
		{
			// This assumes at least one block exists, otherwise the index is out of range.
			get { return (m_arEventDataBlocks[0] as EventDataBlock).EventDataEntries; }
		}

		/// ///--------------------<summary>
		/// Gets the channels from this EventData object
		///</summary>
		///
		///--------------------<returns>
		///ArrayList
		///</returns>
		///
		public ArrayList Channels
		{
			get
			{
				// Create variables
				ArrayList arrChannels = new ArrayList();

				foreach(EventDataBlock objEventDataBlock in m_arEventDataBlocks)
				{
					if(objEventDataBlock.ExtraParameters.ContainsKey(CHANNEL))
					{
						arrChannels.Add(objEventDataBlock.ExtraParameters[CHANNEL]);
					}
				}
				return arrChannels;
			}
		}
				
		///
		///-------------------------<summary>
		/// Parse the XML data into the events objects
		///</summary>
		///
		///-------------------------<param name="strXML">
		///<see cref="System.String"/>
		///null
		///</param>
		///<returns>
		///<see cref="System.Boolean"/>
		///null
		///</returns>
		public bool LoadXMLData(string strXML, EventDataBlockTypes eType)
		{
			bool bSuccess		= false;

			// Change culture settings
			CultureInfo cltOriginalCulture = Thread.CurrentThread.CurrentCulture;
			// Parsing runs under en-GB so dates and numbers read the same way on every machine.
			// The original culture is restored in finally.
			Thread.CurrentThread.CurrentCulture = new CultureInfo(DEFAULT_CULTURE);
			try
			{
				// Setup variables
				XmlDocument xmlInput		= new XmlDocument();
				// A null resolver stops the document from loading external entities.
				xmlInput.XmlResolver		= null;
				
				// initialise PWCommonData info
				xmlInput.LoadXml(strXML);

				// find dates as we parse
				m_dtStart = new DateTime(2099, 1, 1);
				m_dtEnd = new DateTime(1976, 1, 1);

				int iExtraMilliSeconds = 0;
				DateTime dtLastEventTime = DateTime.MinValue;

				// select the SITE_NAME
				XmlNodeList thisNodeList = xmlInput.GetElementsByTagName("Site");
				// got some data
				if(thisNodeList.Count > 0)
				{
					// get site name
					SiteName = EventData.GetXMLAttributeValue(thisNodeList[0], "ID", "No site ID found for site");

					// select the Events list
					XmlNodeList EventsDataNodeList = xmlInput.GetElementsByTagName("EventData");
					// got some data
					if(EventsDataNodeList.Count > 0)
					{
						foreach(XmlElement objEventData in EventsDataNodeList)
						{
							string strEventDataType;
							EventDataBlockTypes eEventDataType;

							// A missing or empty Type attribute means Generic. Enum.Parse ignores
							// case and throws on unknown names.
							if(!objEventData.HasAttribute("Type")) strEventDataType = EventDataBlockTypes.Generic.ToString();
							else strEventDataType = objEventData.Attributes["Type"].Value;
							if(strEventDataType.Length == 0) strEventDataType = EventDataBlockTypes.Generic.ToString();
							eEventDataType = (EventDataBlockTypes) Enum.Parse(typeof(EventDataBlockTypes), strEventDataType, true);

							if((eType == EventDataBlockTypes.All)
								|| (eType.ToString().ToUpper() == strEventDataType.ToUpper()))
							{
								XmlNodeList EventNodeList = objEventData.ChildNodes;						
								// got some data
								try
								{
									ArrayList arrEventNodeList = new ArrayList();
									foreach(XmlNode eventData in EventNodeList)
									{
										EventEntry Event = null;

										// An unknown or missing event type fails in Enum.Parse. A
										// parsed type with no case in the switch leaves Event
										// null.
										EventType eType2	= (EventType)Enum.Parse(typeof(EventType),GetXMLAttributeValue(eventData,"Type","Error"));

										switch(eType2)
										{
											case EventType.DataLogging:
												Event = new DataLoggingEventEntry();
												break;
											case EventType.Threshold:
												Event = new ThresholdEventEntry();
												break;
											case EventType.System:
												Event = new SystemEventEntry();
												break;
											case EventType.Noise:
												Event = new NoiseEventEntry();
												break;
											case EventType.Alarm:
												Event = new PhocusAlarmEventEntry();
												break;
											case EventType.ChangeOfState:
												Event = new ChangeOfStateEventEntry();
												((ChangeOfStateEventEntry)Event).DataBlockType = eEventDataType;
												break;
										}
										
										Event.EventType = eType2;
										string strEventDate = GetXMLAttributeValue(eventData,"Time","Error");
										// Change dates to the UK format
										Event.EventTime = Convert.ToDateTime(strEventDate, lcConversion.DateTimeFormat);

										// Check start and end time
										if(Event.EventTime < m_dtStart)
										{
											m_dtStart = Event.EventTime;
										}
										if(Event.EventTime > m_dtEnd)
										{
											m_dtEnd = Event.EventTime;
										}

										Event.LoadXMLData(eventData as XmlElement);

										// Events sharing a timestamp get 1 ms, 2 ms, ... added so
										// each keeps a distinct time. Example: three events at
										// 10:00:00 become 10:00:00.000, 10:00:00.001 and
										// 10:00:00.002.
										if(Event.EventTime == dtLastEventTime)
										{
											iExtraMilliSeconds++;
											Event.EventTime = Event.EventTime.AddMilliseconds(iExtraMilliSeconds);
										}
										else
										{
											iExtraMilliSeconds = 0;
										}

										arrEventNodeList.Add(Event);
										// Stores the un-bumped time so the next duplicate still
										// matches. Without subtracting the offset, a third equal
										// event would be compared with the bumped time and the
										// counter would reset.
										dtLastEventTime = Event.EventTime.AddMilliseconds(-iExtraMilliSeconds);
									}

									StringDictionary objExtraParameters = null;
									if(eEventDataType != EventDataBlockTypes.All)
									{
										objExtraParameters = new StringDictionary();

										foreach(XmlAttribute attrib in objEventData.Attributes)
										{
											// Every attribute except Type is kept as an extra
											// parameter, such as channel and rate settings.
											if(attrib.Name.ToUpper() != "TYPE")
												objExtraParameters[attrib.Name] = attrib.Value;
										}
									}
									AddEventDataBlock(arrEventNodeList, objExtraParameters);
								}
								catch(FormatException)
								{
									throw new EventDataException(string.Format(
										"{0}\r{1}.\r{2}\r{3}\r{4}",
										resMan.GetString("srFaildetoLoad"),
										SiteName,
										resMan.GetString("srInvalidDataFound"),
										resMan.GetString("srDateFormat"),
										resMan.GetString("srInfo")));
								}
								bSuccess = true;
							}
						}
					}
					else
					{
						throw new EDNoDataFoundException(SiteName, ERROR_MESSAGE_FORMAT);
					}
				}
				else
				{
					throw new EventDataException(resMan.GetString("srNoSitesFound"));
				}
			}
			finally
			{
				// Change back
				Thread.CurrentThread.CurrentCulture = cltOriginalCulture;
			}
			return bSuccess;
		}

		///
		///-------------------------<summary>
		/// Get all the site data in to one XML file
		///</summary>
		///
		///-------------------------<returns>
		///<see cref="System.String"/>
		///null
		///</returns>
		///
		public string GetXMLData()
		{
			Cursor.Current = Cursors.WaitCursor;

			// Setup variables
			XmlDocument xmlOutput		= new XmlDocument();

			// Change culture settings
			CultureInfo cltOriginalCulture = Thread.CurrentThread.CurrentCulture;
			// Output is written under en-GB so the format matches what LoadXMLData expects.
			Thread.CurrentThread.CurrentCulture = new CultureInfo(DEFAULT_CULTURE);
			try
			{
				if(!IsEmpty)
				{
					// Create the overall root events file
					XmlNode thisRoot	= xmlOutput.AppendChild(xmlOutput.CreateElement(XML_HEADER));
					XmlElement thisNode	= thisRoot as XmlElement;
					thisNode.SetAttribute("xmlns", string.Format("{0}/{1:F2}", "http://www.valmebex.co.uk/dallerex", XML_VERSION));

					// Add site id
					thisNode = xmlOutput.CreateElement("Site");
					thisNode.SetAttribute("ID", SiteName);

					thisRoot.AppendChild(thisNode);

					foreach(EventDataBlock objEventDataBlock in EventDataBlocks)
					{
						// Add EventData
						XmlElement thisEventDataNode = xmlOutput.CreateElement("EventData");

						// Generic blocks get no Type attribute. Loading treats a missing Type as
						// Generic, so this round-trips.
						if(objEventDataBlock.Type != EventDataBlockTypes.Generic)
						{
							// Set extra parameters
							thisEventDataNode.SetAttribute("Type", objEventDataBlock.Type.ToString());
						}
						if(objEventDataBlock.Type != EventDataBlockTypes.All)
						{
							// Set extra parameters
							foreach(DictionaryEntry dictitem in objEventDataBlock.ExtraParameters)
							{
								thisEventDataNode.SetAttribute(Convert.ToString(dictitem.Key), Convert.ToString(dictitem.Value));
							}
						}
						thisNode.AppendChild(thisEventDataNode);

						// Add data to the node list
						foreach(EventEntry Event in objEventDataBlock.EventDataEntries)
						{
							XmlElement thisEventNode = xmlOutput.CreateElement("EventEntry");

							// Changed to be in UK format
							thisEventNode.SetAttribute("Time", Event.EventTime.ToString("dd/MM/yyyy HH:mm:ss", lcConversion.DateTimeFormat));

							thisEventNode.SetAttribute("Type", Event.EventType.ToString());
							Event.SaveXMLData(thisEventNode);

							thisEventDataNode.AppendChild(thisEventNode);
						}
					}
				}
			}
			finally
			{
				// Change back
				Thread.CurrentThread.CurrentCulture = cltOriginalCulture;
				Cursor.Current = Cursors.Default;
			}
			return xmlOutput.InnerXml;
		}


		///
		///-------------------------<summary>
		/// Check to see if an attribute exists in an XML node and retrieve it
		///</summary>
		///
		///-------------------------<param name="objXMLNode">
		///<see cref="System.Xml.XmlNode"/>
		///null
		///</param>
		///-------------------------<param name="strItem">
		///<see cref="System.String"/>
		///null
		///</param>
		///-------------------------<param name="strError">
		///<see cref="System.String"/>
		///null
		///</param>
		///<returns>
		///<see cref="System.String"/>
		///null
		///</returns>
		public static string GetXMLAttributeValue(XmlNode objXMLNode,string strItem,string strError)
		{
			try
			{
				// Returns strError when the attribute is missing or the lookup fails.
				if(objXMLNode.Attributes[strItem] != null)
				{
					return objXMLNode.Attributes[strItem].Value;	
				}
				else
				{
					return strError;
				}
			}
			catch
			{
				return strError;
			}
		}

		/// ///--------------------<summary>
		/// Calculates the flowrate for the given criteria
		///</summary>
		///
		///--------------------<param name="sender">
		///<see cref="System.Object"/>object that raised the event
		///</param>
		///--------------------<param name="e">
		///<see cref="DalleRex.CommonData.EventData.DerivedDataEventArgs"/>e Description
		///</param>
		///
		///--------------------<returns>
		///bool
		///</returns>
		///
		private bool CalculateFlowRate(object sender, EventData.DerivedDataEventArgs e)
		{
			LanguageConversion lcConvert	= new LanguageConversion();

			EventDataBlock objEventDataBlock = GetEventDataBlock(e.EventDataBlockType, e.Channel);
			
	    	// Check for Flowrates
			double dFlowRate = objEventDataBlock.ExtraParameters.ContainsKey("FlowRate") ? double.Parse(objEventDataBlock.ExtraParameters["FlowRate"], lcConvert.NumberFormat) : 0.0;

            // calculate average flow rate
			TimeSpan wholeSeconds	= new TimeSpan(0, 0, 0, (int)Math.Round(e.HighTime.TotalSeconds, 0));
            double dFlowVolume		= dFlowRate * wholeSeconds.TotalSeconds;
				// Volume over the interval gives the average rate. Example: a rate of 2.0 with 450
				// active seconds in a 900 s interval gives 900/900 = 1.0. With no active time the
				// result is 0.
				e.Average				= wholeSeconds.TotalSeconds > 0 ? dFlowVolume / e.Interval.TotalSeconds : 0;
            e.DataUnits				= DataUnitsEnum.CubicMetresPerHour;
            
            e.LoggingFunction		= LoggingFunctionEnum.Flow;

            return true;
		}

		/// ///--------------------<summary>
		/// Calculates the rainfall for the given criteria
		///</summary>
		///
		///--------------------<param name="sender">
		///<see cref="System.Object"/>object that raised the event
		///</param>
		///--------------------<param name="e">
		///<see cref="DalleRex.CommonData.EventData.DerivedDataEventArgs"/>e Description
		///</param>
		///
		///--------------------<returns>
		///bool
		///</returns>
		///
		private bool CalculateRainfall(object sender, EventData.DerivedDataEventArgs e)
		{
			EventDataBlock objEventDataBlock	= GetEventDataBlock(e.EventDataBlockType, e.Channel);

			// Check for rainfall
			double dHeightPerTip = (objEventDataBlock.ExtraParameters.ContainsKey("HeightPerTip") ? DalleRex.CommonLib.LanguageConversion.NumberSeparatorDouble(objEventDataBlock.ExtraParameters["HeightPerTip"]) : DalleRex.CommonLib.LanguageConversion.NumberSeparatorDouble("0.00"));

			// Converts tips in the interval to a daily rate. Example: 0.2 mm per tip, 5 tips in a
			// 900 s interval gives 0.2*5*3600/900*24 = 96 mm/day. A zero-length interval divides
			// by zero.
			double dRainFall		= (dHeightPerTip * e.LowStateCount) * (3600.0) / e.Interval.TotalSeconds * 24.0d;
         
            e.Average				= dRainFall;
            e.DataUnits				= DataUnitsEnum.MilliMetresPerDay;
            e.LoggingFunction		= LoggingFunctionEnum.Rainfall;

			return true;
		}

		/// ///--------------------<summary>
		/// Calculates the overflow for the given criteria
		///</summary>
		///
		///--------------------<param name="sender">
		///<see cref="System.Object"/>object that raised the event
		///</param>
		///--------------------<param name="e">
		///<see cref="DalleRex.CommonData.EventData.DerivedDataEventArgs"/>e Description
		///</param>
		///
		///--------------------<returns>
		///bool
		///</returns>
		///
		public bool CalculateOverflow(object sender, EventData.DerivedDataEventArgs e)
		{
			EventDataBlock objEventDataBlock = GetEventDataBlock(e.EventDataBlockType, e.Channel);

			TimeSpan wholeSeconds	= new TimeSpan(0, 0, 0, (int)Math.Round(e.HighTime.TotalSeconds, 0));

			// High state count in the upper 32 bits, active seconds in the lower bits
			e.Average				= (((ulong)e.HighStateCount) << 32) + ((ulong)wholeSeconds.TotalSeconds);
			e.DataUnits				= DataUnitsEnum.OnOff;
			e.LoggingFunction		= LoggingFunctionEnum.Flow;

			return true;
		}

		/// <summary>
		/// Creates the derived logging function.
		/// </summary>
		/// <param name="tsInterval">The ts interval.</param>
		/// <param name="a_DataBlock">a_DataBlock.</param>
		/// <returns>LoggingFunction</returns>
		public LoggingFunction CreateDerivedLoggingFunction(TimeSpan tsInterval, EventDataBlock a_DataBlock)
		{
			return CreateDerivedLoggingFunction(tsInterval, a_DataBlock.Type, a_DataBlock.ExtraParameters[CHANNEL] as string);
		}

		/// ///--------------------<summary>
		/// Create a derived logging function of the specified type
		/// The events used to create this are CalculateFlowRate, CalculateRainfall and CalculateOverflow
		///</summary>
		//
		///-------------------------<param name="tsInterval">
		///<see cref="System.TimeSpan"/>tsInterval
		///</param>
		///-------------------------<param name="eEventDataBlockType">
		///<see cref="DalleRex.CommonData.EventDataBlockTypes"/>eEventDataBlockType
		///</param>
		///
		///-------------------------<returns>
		///<see cref="DalleRex.CommonData.LoggingFunction"/>LoggingFunction
		///</returns>
		///
		public LoggingFunction CreateDerivedLoggingFunction(TimeSpan tsInterval, EventDataBlockTypes eEventDataBlockType, string strChannel)
		{
			DerivedDataEventHandler objDerivedDataEvent = null;
			switch(eEventDataBlockType)
			{
				case EventDataBlockTypes.RainGauge:
					objDerivedDataEvent = new DerivedDataEventHandler(CalculateRainfall);
					break;
				case EventDataBlockTypes.Pump:
					objDerivedDataEvent = new DerivedDataEventHandler(CalculateFlowRate);
					break;
				case EventDataBlockTypes.Overflow:
					objDerivedDataEvent = new DerivedDataEventHandler(CalculateOverflow);
					break;
			}
			return CreateDerivedLoggingFunction(tsInterval, eEventDataBlockType, objDerivedDataEvent, strChannel);
		}


		///
		///-------------------------<summary>
		/// Move the data pointer forwards one interval, and return the new data pointer
		///</summary>
		///
		///-------------------------<param name="dtValue">
		///<see cref="System.DateTime"/>dtValue
		///</param>
		///-------------------------<param name="tsInterval">
		///<see cref="System.TimeSpan"/>tsInterval
		///</param>
		///
		///-------------------------<returns>
		///<see cref="System.DateTime"/>Date
		///</returns>
		///
		public DateTime AddInterval(DateTime dtValue, TimeSpan tsInterval)
		{
			// Intervals of 28 to 364 days are treated as whole months, so the step follows
			// calendar month lengths. Example: 28 days is 1 month and 56 days is 2 months. Longer
			// and shorter intervals are added as exact spans.
			if(tsInterval.Days >= 28 && tsInterval.Days < 365)
			{
				dtValue = dtValue.AddMonths((int) (tsInterval.TotalSeconds / (28*24*3600)));
			}
			else
			{
				dtValue = dtValue.Add(tsInterval);
			}
			// The step ends 1 ms before the boundary; the next interval starts 1 ms after that
			// end, on the boundary itself.
			dtValue	= dtValue.AddMilliseconds(-1);
			return dtValue;
		}

		/// <summary>
		/// Creates the derived logging function.
		/// </summary>
		/// <param name="tsInterval">The ts interval.</param>
		/// <param name="eEventDataBlockType">Type of the event data block.</param>
		/// <param name="objDerivedDataEvent">The derived data event.</param>
		/// <returns>LoggingFunction</returns>
		public LoggingFunction CreateDerivedLoggingFunction(TimeSpan tsInterval, EventDataBlockTypes eEventDataBlockType, DerivedDataEventHandler objDerivedDataEvent, string strChannel)
		{
			// Setup variables
			LoggingFunction objFunction			= null;

			if(objDerivedDataEvent != null)
			{
				DateTime dtStart	= DateTime.MaxValue;
				DateTime dtEnd		= DateTime.MinValue;
					
				EventDataBlock objEventDataBlock	= GetEventDataBlock(eEventDataBlockType, strChannel);
				// The read back marks below go into a copy of the events, so the stored events stay
				// as they are.
				ArrayList arEventDataEntries		= new ArrayList(objEventDataBlock.EventDataEntries);
				
				// Check for active state
				bool bActiveHigh = (objEventDataBlock.ExtraParameters.ContainsKey("ActiveHigh") ? bool.Parse(objEventDataBlock.ExtraParameters["ActiveHigh"]) : true);

				// Check for rainfall
				bool bRain	= !(eEventDataBlockType == EventDataBlockTypes.RainGauge);
				
				ChangeOfStateEventState eActiveState = (bActiveHigh ? ChangeOfStateEventState.OneHighLevel : ChangeOfStateEventState.ZeroLowLevel);
				ChangeOfStateEventState eInActiveState = (bActiveHigh ? ChangeOfStateEventState.ZeroLowLevel : ChangeOfStateEventState.OneHighLevel);
				ChangeOfStateEventState eLastState = eInActiveState;
			
				bool bFirst	= true;

				// if we're dealing with an outflow location, we must check for a read back to append to that event
				// data since it's not been done yet for us in the source data

				if(eEventDataBlockType == EventDataBlockTypes.Overflow || eEventDataBlockType == EventDataBlockTypes.Pump)
				{
					// The time of the last read back from the generic block is added as an extra
					// event that repeats the last known state, so the final on-period is closed.
					// It is added to the copy only, so repeated calls do not add it again.
					EventDataBlock	objGenericEventDataBlock	= GetEventDataBlock(EventDataBlockTypes.Generic, "");
                    if (objGenericEventDataBlock != null)
                    {
                        SystemEventEntry	chgBackEvent	= objGenericEventDataBlock.GetLastReadBack();
                        if (chgBackEvent != null)
                        {
                            if (objEventDataBlock.EventDataEntries.Count > 0)
                            {
                                ChangeOfStateEventState	chgStateEvent					= (objEventDataBlock.EventDataEntries[objEventDataBlock.EventDataEntries.Count - 1] as ChangeOfStateEventEntry).EventState;
                            
                                // add new change of state event to mark the read back
                                arEventDataEntries.Add(new ChangeOfStateEventEntry(chgBackEvent.EventTime, chgStateEvent, strChannel, false));
                            }
                        }
                    }
				}
				else if(eEventDataBlockType == EventDataBlockTypes.RainGauge)
				{
					// Rain events are the invert from normal logging functions
					EventDataBlock	objGenericEventDataBlock	= GetEventDataBlock(EventDataBlockTypes.Generic, "");
					if(objGenericEventDataBlock != null)
					{
						SystemEventEntry	chgBackEvent	= objGenericEventDataBlock.GetLastReadBack();
						if(chgBackEvent != null)
						{
              // For rain gauges the read back is always marked with the active level.
              ChangeOfStateEventState chgOfState = bActiveHigh ? ChangeOfStateEventState.OneHighLevel : ChangeOfStateEventState.ZeroLowLevel;
						    
							// add new change of state event to mark the read back
							arEventDataEntries.Add(new ChangeOfStateEventEntry(chgBackEvent.EventTime, chgOfState, strChannel, false));							
						}
					}
				}

				// Loop through all the events and check which point the altering states start
				foreach(EventEntry Event in arEventDataEntries)
				{
					if(Event is ChangeOfStateEventEntry)
					{
						ChangeOfStateEventEntry objEvent = Event as ChangeOfStateEventEntry;

						if(bFirst)
						{
							if(bRain)
							{
								// the expected next state is the opposite of the first state
								eLastState = objEvent.EventState == ChangeOfStateEventState.OneHighLevel ? ChangeOfStateEventState.ZeroLowLevel : ChangeOfStateEventState.OneHighLevel;
							}
							bFirst = false;
						}

						// The key is looked up as "channel" in lower case. A StringDictionary
						// ignores key case, so this finds the entry stored under CHANNEL.
						if(objEventDataBlock.ExtraParameters["channel"].ToUpper() == strChannel.ToUpper())
						{
							if(objEvent.EventTime < dtStart)
							{
								dtStart = objEvent.EventTime;
							}
							if(objEvent.EventTime > dtEnd)
							{
								dtEnd = objEvent.EventTime;
							}
						}
					}
				}

				// A LastRead parameter overrides the end time found from the events. It must be in
				// dd/MM/yyyy HH:mm:ss format or ParseExact throws.
				if(objEventDataBlock.ExtraParameters.ContainsKey("LastRead"))
				{
					dtEnd				= DateTime.ParseExact(objEventDataBlock.ExtraParameters["LastRead"], "dd/MM/yyyy HH:mm:ss", null);
				}

			
				// Create the new Logging function
				objFunction					= new LoggingFunction();
				objFunction.PopulateDerivedLoggingFunction(this, SiteName, strChannel, tsInterval, eEventDataBlockType, dtStart, dtEnd);

				// Make sure there's data to process
				if(dtStart != DateTime.MaxValue && dtEnd != DateTime.MinValue)
				{
					// Round the start time to the interval
					DateTime rounded		= DateTimeUtilities.RoundDateTimeDown(dtStart, tsInterval);
					
					DateTime current		= rounded;
					DateTime next			= AddInterval(rounded, tsInterval);
					ArrayList arrData		= new ArrayList();

					// The event index is kept across intervals, so each event is read only once.
					// This relies on the entries being in time order.
					int iEventBlockIndex	= 0;

					// Loop through all the required dates
					while(current <= dtEnd)
					{
						TimeSpan tsDifference	= TimeSpan.FromSeconds(0);
						DateTime dtLastEvent	= current;

						if(dtStart > dtLastEvent)
						{
							dtLastEvent = dtStart;
						}

						int iHighCount = 0;
						int iLowCount = 0;

						// go through all the events between the current time and the next interval
						for(;iEventBlockIndex < arEventDataEntries.Count;iEventBlockIndex++)
						{
							// get the interval between the two samples
							EventEntry eventData	= arEventDataEntries[iEventBlockIndex] as EventEntry;

							// If we're beyond the next interval, break out of the loop
							if(eventData.EventTime >= next)
							{
								break;
							}

							ChangeOfStateEventEntry evtData	= eventData as ChangeOfStateEventEntry;
							SystemEventEntry sysEvt			= eventData as SystemEventEntry;

							// Check for LoggerSartup type events, these are valid so process them as CoS events
							bool bProcessStartUp = false;
							// A logger programming event counts as a transition only when it is
							// the first entry. A read back counts only when it is the last entry.
							// The && binds tighter than ||, so the second position check
							// applies only to the read back.
							if(eventData.EventType == EventType.System && bRain)
							{
								bProcessStartUp = ((sysEvt.EventState == SystemEventState.LoggerProgrammed || sysEvt.EventState == SystemEventState.LoggerReprogrammed)
									&& eventData == arEventDataEntries[0]);

								bProcessStartUp = (bProcessStartUp || sysEvt.EventState == SystemEventState.LoggerReadBack
									&& eventData == arEventDataEntries[arEventDataEntries.Count - 1]);
							}

							// Entries that are not change-of-state events keep the previous state.
							ChangeOfStateEventState eState = (eventData.EventType == EventType.ChangeOfState) ? evtData.EventState : eLastState;

							// Check for the type of event, we're only interested in changeofstate events
							// that happened after the interval
							if(eventData.EventTime >= current && (eventData.EventType == EventType.ChangeOfState || bProcessStartUp))
							{
								// Only allow events for this channel, no need to check for the system events that we've faked
								if((evtData != null && objEventDataBlock.ExtraParameters["channel"].ToUpper() == strChannel.ToUpper()) | bProcessStartUp)
								{
									if(eState == eInActiveState)
									{
										iLowCount++;
									}
									else if(eState == eActiveState)
									{
										iHighCount++;
									}

									// if the last event time was before the current interval, set it to the current interval
									if(eLastState == eActiveState)
									{
										tsDifference += eventData.EventTime - dtLastEvent;
									}
									eLastState = eState;
									dtLastEvent = eventData.EventTime;
								}
							}
						}

						// Calculate last state until the end of the interval
						if(eLastState == eActiveState)
						{
							// A state still active at the end of the interval counts until the end
							// of the interval, but never past dtEnd.
							DateTime dtEndTime = current.AddSeconds(tsInterval.TotalSeconds);
							if(dtEndTime > dtEnd)
							{
								dtEndTime = dtEnd;
							}
							tsDifference += dtEndTime - dtLastEvent;
						}

						DerivedDataEventArgs e	= new DerivedDataEventArgs(tsInterval, eEventDataBlockType, tsDifference, iHighCount, iLowCount, strChannel);
						// The units and function type are taken from the first interval the
						// handler accepts. Each accepted interval adds one value, so arrData has
						// one entry per interval starting at rounded.
						if(objDerivedDataEvent != null && objDerivedDataEvent(this, e) == true)
						{
							if((DataUnitsEnum)objFunction.DataUnits == DataUnitsEnum.Unknown)
								objFunction.DataUnits	= new DataUnitsType(e.DataUnits);
							if((LoggingFunctionEnum)objFunction.Type == LoggingFunctionEnum.Unknown)
								objFunction.Type		= new LoggingFunctionType(e.LoggingFunction);
							arrData.Add(e.Average);
						}

						// Move the data pointers on
						current = next.AddMilliseconds(1);
						next	= AddInterval(current, tsInterval);
					}

					objFunction.AddLoggedDataBlock(rounded, arrData, (DataUnitsEnum)objFunction.DataUnits, new bool[0]);				
				}
				
			}
			return objFunction;
		}

		/// <summary>
		/// Creates the non derived logging function.
		/// </summary>
		/// <param name="a_DataBlock">The data block.</param>
		/// <returns>The non derived logging function.</returns>
		public LoggingFunction CreateNonDerivedLoggingFunction(EventDataBlock a_DataBlock)
		{
			return CreateNonDerivedLoggingFunction(a_DataBlock.Type, a_DataBlock.ExtraParameters["channel"] as string);
		}

		/// <summary>
		/// Creates the non derived logging function.
		/// </summary>
		/// <param name="eType">The type.</param>
		/// <param name="strChannel">The string channel.</param>
		/// <returns>The non derived logging function.</returns>
		public LoggingFunction CreateNonDerivedLoggingFunction(EventDataBlockTypes eType, string strChannel)
		{
			// Setup variables
			double dActiveValue		= 1.0;
			double dInActiveValue	= 0.0;
			bool bActiveHigh		= true;

			LoggingFunction objFunction	= null;
			
			// Select the block
			EventDataBlock objEventDataBlock	= GetEventDataBlock(eType, strChannel);

			// Make sure we found one
			if(objEventDataBlock != null)
			{
				// Add necessary details
				if(objEventDataBlock.ExtraParameters.ContainsKey("ActiveHigh"))
				{
					bActiveHigh = bool.Parse(objEventDataBlock.ExtraParameters["ActiveHigh"]);
				}
				// If the events are ended high, invert the actual and the inactive results where as logging can expect the change of state block to be 0 at beginning and end
				if(!bActiveHigh || objEventDataBlock.Type == EventDataBlockTypes.RainGauge)
				{
					dActiveValue	= 0.0;
					dInActiveValue	= 1.0;
				}

				// Create the new Logging function
					objFunction					= new LoggingFunction();
					objFunction.DataInterval	= TimeSpan.FromSeconds(1);
					objFunction.DataUnits		= new DataUnitsType(DataUnitsEnum.OnOff);

                    // create name for first function
					objFunction.Name			= strChannel + " " + new EventDataBlock(eType).TypeDescription + " " + resMan.GetString("srEvents");
					objFunction.IgnoreIntervalsForReadingsRetrieval = true;
					objFunction.ReadingsType	= new ReadingsType(ReadingsTypeEnum.Unknown);
					objFunction.SiteName		= SiteName;
					objFunction.Type			= new LoggingFunctionType(LoggingFunctionEnum.ChangeOfState);
            

					// for calculating readbacks later
					double dLastEvent = LoggingFunction.NO_VALUE;

					// Add the required data
					foreach(EventEntry Event in objEventDataBlock.EventDataEntries)
					{
						ChangeOfStateEventEntry evt = Event as ChangeOfStateEventEntry;
						
						// Entries that are not change-of-state events are logged at the inactive
						// value.
						double Value		= dInActiveValue;
						if(evt != null)
						{
							switch(evt.EventState)
							{
								case ChangeOfStateEventState.ZeroLowLevel:
									Value	= dInActiveValue;
									break;
								case ChangeOfStateEventState.OneHighLevel:
									Value	= dActiveValue;
									break;
							}
						}

                        ArrayList arrData = new ArrayList();
                        arrData.Add(Value);
                        dLastEvent = Value;

						objFunction.AddLoggedDataBlock(Event.EventTime, arrData, (DataUnitsEnum)objFunction.DataUnits, new bool[0]);
					}

					// for rain gauges, we must simulate the end read back
					if(eType == EventDataBlockTypes.RainGauge)
					{
						EventDataBlock	objGenericEventDataBlock	= GetEventDataBlock(EventDataBlockTypes.Generic, "");
						if(objGenericEventDataBlock != null)
						{
							SystemEventEntry	chgBackEvent	= objGenericEventDataBlock.GetLastReadBack();
							if(chgBackEvent != null)
							{
								ArrayList arrData = new ArrayList();
								arrData.Add(dActiveValue);
								objFunction.AddLoggedDataBlock(chgBackEvent.EventTime, arrData, (DataUnitsEnum)objFunction.DataUnits, new bool[0]);
							}
						}
					}
					if(eType == EventDataBlockTypes.Overflow || eType == EventDataBlockTypes.Pump)
					{
						EventDataBlock	objGenericEventDataBlock	= GetEventDataBlock(EventDataBlockTypes.Generic, "");
						if(objGenericEventDataBlock != null)
						{
							SystemEventEntry	chgBackEvent	= objGenericEventDataBlock.GetLastReadBack();
							if(chgBackEvent != null)
							{
								ArrayList arrData = new ArrayList();
						        
								// the last state is carried on until the read back
								if(dLastEvent != LoggingFunction.NO_VALUE)
								{
									arrData.Add(dLastEvent);
								}
								else
								{
									arrData.Add(dActiveValue);
								}
								
								objFunction.AddLoggedDataBlock(chgBackEvent.EventTime, arrData, (DataUnitsEnum)objFunction.DataUnits, new bool[0]);

							}
						}
					}
				return objFunction;
			}
			return null;
		}

		///-------------------------<summary>
		/// Removes all events after the given date
		///</summary>
		///
		///-------------------------<param name="dtStartDate">
		///<see cref="System.DateTime"/>
		///</param>
		public void ClearBlocks(DateTime dtStartDate)
		{
			foreach(EventDataBlock datablock in m_arEventDataBlocks)
			{
				int iIndex = -1;
				// Entries are assumed to be in time order. Everything from the first event after
				// the date onward is removed, including any earlier-timed entries that follow it.
				foreach(EventEntry evtEntry in datablock.EventDataEntries)
				{
					if(evtEntry.EventTime > dtStartDate)
					{
						iIndex = datablock.EventDataEntries.IndexOf(evtEntry);
						break;
					}
				}
				if(iIndex != -1)
				{
					datablock.EventDataEntries.RemoveRange(iIndex, datablock.EventDataEntries.Count - iIndex);
				}
			}
		}

		///-------------------------<summary>
		/// Gets the block of the given type and channel
		///</summary>
		///<returns>
		///<see cref="DalleRex.CommonData.EventDataBlock"/>
		///null if not found
		///</returns>
		public EventDataBlock GetEventDataBlock(EventDataBlockTypes eType, string strChannel)
		{
			if(eType != EventDataBlockTypes.All)
			{
				foreach(EventDataBlock objEventDataBlock in m_arEventDataBlocks)
				{
					// A null or empty channel matches the first block of the type, whatever its
					// channel.
					if(strChannel != null && strChannel != "")
					{
						if(objEventDataBlock.ExtraParameters.ContainsKey(CHANNEL) && objEventDataBlock.ExtraParameters[CHANNEL] == strChannel && objEventDataBlock.Type == eType)
						{
							return objEventDataBlock;
						}
					}
					else
					{
						if(eType == objEventDataBlock.Type)
						{
							return objEventDataBlock;
						}
					}
				}
			}
			else
			{
				throw new Exception("Unable to return single EventDataBlock object for type 'all'");
			}
			return null;
		}

		///-------------------------<summary>
		/// Gets the block of the given type and channel, creating it if needed
		///</summary>
		///<returns>
		///<see cref="DalleRex.CommonData.EventDataBlock"/>
		///</returns>
		///
		public EventDataBlock GetEventDataBlockEx(EventDataBlockTypes eType, string strChannel)
		{
			EventDataBlock objEventDataBlock = GetEventDataBlock(eType, strChannel);

			// Check for overwritting the selected block
			if(objEventDataBlock == null)
			{
				objEventDataBlock = new EventDataBlock(eType);
				objEventDataBlock.ExtraParameters[CHANNEL] = strChannel;
				m_arEventDataBlocks.Add(objEventDataBlock);
			}
			return objEventDataBlock;
		}

		///-------------------------<summary>
		/// Adds the events of the given block
		///</summary>
		///<returns>
		///<see cref="System.Boolean"/>
		///</returns>
		///
		public bool SetEventDataBlock(EventDataBlock a_objEventDataBlock)
		{
			// Setup variables
			bool bReturn = false;

			// A missing channel is treated as an empty channel.
			string strChannel = a_objEventDataBlock.ExtraParameters.ContainsKey(CHANNEL) ? a_objEventDataBlock.ExtraParameters[CHANNEL] as string : "";
			AddEventDataBlock(a_objEventDataBlock.EventDataEntries, a_objEventDataBlock.ExtraParameters);

			// Check for the added block
			if(GetEventDataBlock(a_objEventDataBlock.Type, strChannel) != null)
			{
				bReturn = true;
			}
			return bReturn;
		}


		///-------------------------<summary>
		/// Removes the block of the given type and channel
		///</summary>
		///<returns>
		///<see cref="System.Boolean"/>
		///</returns>
		///
		public bool RemoveEventDataBlock(EventDataBlockTypes eType, string strChannel)
		{
			// Setup variables
			bool bReturn = false;

			if(eType != EventDataBlockTypes.All)
			{
				foreach(EventDataBlock objEventDataBlock in m_arEventDataBlocks)
				{
					if(strChannel != null && strChannel != "")
					{
						if(objEventDataBlock.ExtraParameters.ContainsKey(CHANNEL) && objEventDataBlock.ExtraParameters[CHANNEL] == strChannel && objEventDataBlock.Type == eType)
						{
							m_arEventDataBlocks.Remove(objEventDataBlock);
							bReturn = true;
							break;
						}
					}
					else
					{
						// With no channel given, this removes the first block of the type that has
						// no channel or an empty one.
						if(objEventDataBlock.Type == eType && !objEventDataBlock.ExtraParameters.ContainsKey(CHANNEL))
						{
							m_arEventDataBlocks.Remove(objEventDataBlock);
							bReturn = true;
							break;
						}
						else if(objEventDataBlock.Type == eType && objEventDataBlock.ExtraParameters[CHANNEL] == "")
						{
							m_arEventDataBlocks.Remove(objEventDataBlock);
							bReturn = true;
							break;
						}
					}
				}
			}
			return bReturn;
		}

		public int GetEventCountForInterval(EventDataBlockTypes eType, ChangeOfStateEventState eEventState, DateTime dtStart, DateTime dtEnd, string a_strChannel)
		{
			int iIntervalCount = 0;
			EventDataBlock eventBlock = GetEventDataBlock(eType, a_strChannel);
			foreach(EventEntry evt in eventBlock.EventDataEntries)
			{
				// The loop stops at the first event at or after dtEnd, which relies on time order.
				// If no block matches, eventBlock is null and the loop throws.
				if(evt is ChangeOfStateEventEntry && evt.EventTime >= dtStart)
				{
					if(evt.EventTime >= dtEnd)
					{
						break;
					}
					if(evt.EventTime >= dtStart && (evt as ChangeOfStateEventEntry).EventState == eEventState) iIntervalCount++;
				}
			}
			return iIntervalCount;
		}

		/// <summary>
		/// Occurs when derived data has to be built.
		/// </summary>
		public delegate bool DerivedDataEventHandler(object sender, EventData.DerivedDataEventArgs e);
		

		public class DerivedDataEventArgs : EventArgs
		{
			public readonly TimeSpan Interval;
			public readonly EventDataBlockTypes EventDataBlockType;
			public readonly TimeSpan HighTime;
			public readonly int HighStateCount			= -1;
			public readonly int LowStateCount			= -1;

			/// <summary>
			/// -9999.99 is the value left when no handler sets Average.
			/// </summary>
			public double Average						= -9999.99;
			public DataUnitsEnum DataUnits				= DataUnitsEnum.Unknown;
			public LoggingFunctionEnum LoggingFunction	= LoggingFunctionEnum.Unknown;
			public string Channel						= "";

			/// <summary>
			/// Initializes a new instance of the <see cref="EventData.DerivedDataEventArgs"/> class.
			/// </summary>
			/// <param name="tsInterval">The ts interval.</param>
			/// <param name="eEventDataBlockType">Type of the event data block.</param>
			/// <param name="tsHighTime">The ts high time.</param>
			/// <param name="iHighStateCount">The int high state count.</param>
			/// <param name="iLowStateCount">The int low state count.</param>
			public DerivedDataEventArgs(TimeSpan tsInterval, EventDataBlockTypes eEventDataBlockType, TimeSpan tsHighTime, int iHighStateCount, int iLowStateCount, string a_strChannel)
			{
				Interval		= tsInterval;
				EventDataBlockType			= eEventDataBlockType;
				HighTime		= tsHighTime;
				HighStateCount	= iHighStateCount;
				LowStateCount	= iLowStateCount;
				Channel			= a_strChannel;
			}
		}
	}
}
