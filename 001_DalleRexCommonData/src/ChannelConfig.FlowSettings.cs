/*
 * Holds the per-channel settings of ChannelConfig: the channel id and its character forms, level,
 * velocity, flow and pressure parameters, and two parallel tables of channel codes. Most flow and
 * pressure setters call UpdateChannelConfig after storing the value, but only while
 * mbIsUpdateHandler is true; the level, velocity and threshold setters only store. The constructor
 * looks up a flag resource for each code in CHANNEL_IDS and allocates free-parameter slots to
 * match. AppendCalibrationPoints turns each row of a calibration table into two new rows of the
 * CRChannel table through appendCalibrationPointsDepth.
 */
using System;
using System.Data;
using System.Resources;
using System.Xml;


namespace DalleRex.CommonData
{
	/// <summary>
	/// Contains all configureation data for channels, Pressure, Flow, Rain Chlorine
	/// </summary>
	public partial class ChannelConfig
	{
		#region variables
		private	         int		m_iaChannelId;
		/// <summary>
		/// Gate for the UpdateChannelConfig calls in the setters below; while it is false, setting
		/// a value only stores it.
		/// </summary>
		private	         bool       mbIsUpdateHandler = false;
		#endregion			    
		
		#region Accessors
		#region Channel Id
		public	         int		Id
		{
			get {return	  m_iaChannelId;}
			set {		  m_iaChannelId = value;}
		}

		public	         char		ChannelIdChar
		{
			get 
			{
                // The id indexes ChannelIdChars and the character found there is shifted up by 17
                // for ids up to 36 and by 5 above that.
                if (m_iaChannelId <= 36)
				{
					//Valmebex Channels
					return (char)(ChannelIdChars[m_iaChannelId]+(char)17);
				}
				else
				{
                    //Nivus Channels
					return (char)(ChannelIdChars[m_iaChannelId]+(char)5);
				}
			}
			set 
			{
                // The setter does not read ChannelIdChars: characters up to '+' lose 17 and all
                // others lose 20, e.g. '+' (43) gives id 26 and 'A' (65) gives 45. Its threshold
                // is on the character, while the getter's is on the id.
                if (value <= '+')
				{
					m_iaChannelId = (int)(value - (char)7 - (char)10);
				}
				else
				{

					m_iaChannelId = (int)(value - (char)17-(char)3);
				}
			}
		}

		public  string ChannelCode
		{
			// Joins the id's own value cast to a char, a space and the localized text for the
			// OLD_CHANNEL_IDS code at that index, so the id must lie between 0 and 22.
			get {return (char)m_iaChannelId + " " + Language.ResourceManager.GetString(OLD_CHANNEL_IDS[m_iaChannelId][0].ToString());}
		}

		#endregion
        
		#region Additional Channel data

		#region Level
		/// <summary>
		/// The two depth-gauge offsets and the DepthGauge1Level flag only store their values; no
		/// update is triggered for them.
		/// </summary>
		public double DepthGauge2Offset
		{
			get {return mdDepthGauge2Offset;}
			set {mdDepthGauge2Offset = value;}
		}
		public double DepthGauge1Offset
		{
			get {return mdDepthGauge1Offset;}
			set {mdDepthGauge1Offset = value;}
		}
		public bool  DepthGauge1Level
		{
			get {return mbDepthGauge1Level;}
			set {mbDepthGauge1Level = value;}
		}
		#endregion

		#region Velocity
		public bool InvertVelocity
		{
			set			{mbInvertVelocity = value;}
			get			{return mbInvertVelocity;}
		}
		#endregion
		#region Flow
		/// <summary>
		/// Each setter from here on, other than the three thresholds below, stores first and then
		/// calls UpdateChannelConfig if mbIsUpdateHandler is set, so the update sees the new value.
		/// </summary>
		public string FlowEq
		{
			get {return mstrFlowEq;}
			set {mstrFlowEq = value; if (mbIsUpdateHandler) UpdateChannelConfig();}
		}
		public string TotalCaptionOverride
		{
			get {return mstrTotalCaption;}
			set {mstrTotalCaption = value; if (mbIsUpdateHandler) UpdateChannelConfig();}
		}
		public double K
		{
			get {return mdK;}
			set {mdK = value; if (mbIsUpdateHandler) UpdateChannelConfig();}
		}
		public double n
		{
			get {return mdn;}
			set {mdn = value; if (mbIsUpdateHandler) UpdateChannelConfig();}
		}
		public double P
		{
			get {return mdP;}
			set {mdP = value; if (mbIsUpdateHandler) UpdateChannelConfig();}
		}
		public double Q
		{
			get {return mdQ;}
			set {mdQ = value; if (mbIsUpdateHandler) UpdateChannelConfig();}
		}
		public double R
		{
			get {return mdR;}
			set {mdR = value; if (mbIsUpdateHandler) UpdateChannelConfig();}
		}
		/// <summary>
		/// These three threshold setters only store the value and never call UpdateChannelConfig,
		/// unlike the flow setters around them.
		/// </summary>
		public double CalculatedThreshold
		{
			get {return mdCalculatedThreshold;}
			set 
			{
				mdCalculatedThreshold = value;
			}
		}
		public double ThresholdOverride  // If set to int, forces a certain level to be calculated on
			{
			get {return mdThresholdOverride;}
			set 
			{
				mdThresholdOverride = value;
			}
		}
                            

		public double SurchargeThreshold
		{
			get {return mdSurchargeThreshold;}
			set 
			{
				mdSurchargeThreshold = value;
			}
		}
		public double DischargeCoefficient
		{
			get {return mdDischargeCoefficient;}
			set {mdDischargeCoefficient = value; if (mbIsUpdateHandler) UpdateChannelConfig();}
		}
		
		public double NotchWidth
		{
			get {return mdNotchWidth;}
			set {mdNotchWidth = value; if (mbIsUpdateHandler) UpdateChannelConfig();}
		}
		public double ChannelBottom
		{
			get {return mdChannelBottom;}
			set {mdChannelBottom = value; if (mbIsUpdateHandler) UpdateChannelConfig();}
		}
		public double NotchHeight
		{
			get {return mdNotchHeight;}
			set {mdNotchHeight = value; if (mbIsUpdateHandler) UpdateChannelConfig();}
		}
		public double RoughnessCoefficientC
		{
			get {return mdRoughnessCoefficientC;}
			set {mdRoughnessCoefficientC = value; if (mbIsUpdateHandler) UpdateChannelConfig();}
		}
		public double ExponentOfSlope
		{
			get {return mdExponentOfSlope;}
			set {mdExponentOfSlope = value; if (mbIsUpdateHandler) UpdateChannelConfig();}
		}
		public double DiameterOfRoundBottomDownToBottomCircle
		{
			get {return mdDiameterOfRoundBottomDownToBottomCircle;}
			set {mdDiameterOfRoundBottomDownToBottomCircle = value; if (mbIsUpdateHandler) UpdateChannelConfig();}
		}
		public double DistanceFromSensorToReferencePoint
		{
			get {return mdDistanceFromSensorToReferencePoint;}
			set {mdDistanceFromSensorToReferencePoint = value; if (mbIsUpdateHandler) UpdateChannelConfig();}
		}
		public double SludgeOffset
		{
			get {return mdSludgeOffset;}
			set {mdSludgeOffset = value; if (mbIsUpdateHandler) UpdateChannelConfig();}
		}
		#endregion

		public double PressureOffset
		{
			get {return mdPressureOffset;}
			set {
                    mdPressureOffset = value;
                    if (mbIsUpdateHandler) UpdateChannelConfig();
				}
		}
		#endregion
		#endregion

		#region constants
		/// <summary>
		/// Pairs each channel code with its caption. Positions matter: the constructor allocates
		/// free-parameter slots by index here, and OLD_CHANNEL_IDS keeps the same 23 codes in the
		/// same order.
		/// </summary>
		public static string[][] CHANNEL_IDS = 
		
													new string[][]{new string[]{"DEPTH1",          "Depth"},
                                                                    new string[]{"DEPTH2",          "Depth2"},
                                                                    new string[]{"PRESSURE",        "SW Pressure"},
                                                                    new string[]{"FLOW",            "Flow"},
                                                                    new string[]{"VELOCITY",        "Velocity"},
                                                                    new string[]{"VOLUME",          "Volume"},
                                                                    new string[]{"VAMP1",           "VAmp1"},
                                                                    new string[]{"VAMP2",           "VAmp2"},
// remnants from old excel app                                                                 														   
                                                                    new string[]{"LEVEL",           "Level"},
                                                                    new string[]{"PH",              "pH"},
                                                                    new string[]{"RAIN",            "Rain"},
                                                                    new string[]{"PRES_BE",         "Press B.E."},
                                                                    new string[]{"RX_READS",        "Rx Readings"},
                                                                    new string[]{"TRANS",           "Trans"},
                                                                    new string[]{"CHLORINE",        "Chlorine"},
                                                                    new string[]{"PUMP_OUT",        "Pump Out"},  
                                                                    new string[]{"TIME_BETWN_LVL",  "Time between Levels"}, 
                                                                    new string[]{"COLOUR",          "Colour"},
                                                                    new string[]{"TURBIDITY",       "Turbidity"},
                                                                    new string[]{"REDOX",           "REDOX"},
                                                                    new string[]{"DISSOLVEDOXYGEN", "Dissolved Oxygen"},
                                                                    new string[]{"CONDUCTIVITY",    "Conductivity"},
                                                                    new string[]{"TEMPERATURE",     "Temperature"}};

		/// <summary>
		/// Code-only copy of CHANNEL_IDS, indexed by channel id in ChannelCode to find the resource
		/// key.
		/// </summary>
		public static string[][] OLD_CHANNEL_IDS = 
															new string[][]{new string[]{"DEPTH1"},
																		   new string[]{"DEPTH2"},
																		   new string[]{"PRESSURE"},
																		   new string[]{"FLOW"},
																		   new string[]{"VELOCITY"},
												                           new string[]{"VOLUME"}, 
                                                                           new string[]{"VAMP1"},
                                                                           new string[]{"VAMP2"},	
			        // remnants from old excel app                                                                 														   
																		   new string[]{"LEVEL"},
																		   new string[]{"PH"},
																		   new string[]{"RAIN"},
                                                                           new string[]{"PRES_BE"},
                                                                           new string[]{"RX_READS"},
                                                                           new string[]{"TRANS"},
                                                                           new string[]{"CHLORINE"},
                                                                           new string[]{"PUMP_OUT"},  
			                                                               new string[]{"TIME_BETWN_LVL"}, 
			                                                               new string[]{"COLOUR"},
			                                                               new string[]{"TURBIDITY"},
			                                                               new string[]{"REDOX"},
			                                                               new string[]{"DISSOLVEDOXYGEN"},
			                                                               new string[]{"CONDUCTIVITY"},
			                                                               new string[]{"TEMPERATURE"}};

		public static string XML_SETTING_HEADER = "SETTING"; //	XML master header    
		public static string XML_TAG_ID			= "id";	//Code
		public static string XML_TAG_CHANNELCODE = "ccNumCode"; // numeric version of id
		public static string XML_TAG_ALTCHANNELCODE = "alt"; //Alternative Code
		#endregion
		/// <summary>
		/// Constructor
		/// </summary>
		public ChannelConfig()
		{
			// mdaFreeParam is filled by the same index as CHANNEL_IDS; an entry gets three doubles
			// only when the resource named after the code plus _has_Free_Param reads exactly
			// "true", and any other result allocates nothing for it.
			for (int i = 0; i < CHANNEL_IDS.Length; i++)
			{
				if (Language.ResourceManager.GetString(CHANNEL_IDS[i][0].ToString() + "_has_Free_Param") == "true")
				{
					mdaFreeParam[i] = new double[3];
				}
				
			}
		}

		// remnants from old excel app
		private string[] LoadModuleData(System.Xml.XmlNode objXMLNode)
		{        
			string[] sResult; // Length  =  MAX_MODULE_DATA_ARRAY

			// Slots are fixed: 0 BatteryReport, 1 Alarm, 2 FTData, 3 DTData, 4 LGR; an absent
			// attribute puts DEFAULT_STRING in its slot rather than failing.
			sResult = new string[5];

			try
			{      
				#region BatteryReport
				if (objXMLNode.Attributes["BatteryReport"] != null)
				{
					sResult[0] = objXMLNode.Attributes["BatteryReport"].Value;
				}
				else 
				{
					sResult[0] = DEFAULT_STRING;
				}
				#endregion BatteryReport
          
				#region Alarm
				if (objXMLNode.Attributes["Alarm"] != null)
				{
					sResult[1] = objXMLNode.Attributes["Alarm"].Value;
				}
				else 
				{
					sResult[1] = DEFAULT_STRING;
				}
			
				#endregion Alarm

				#region FTData
				if (objXMLNode.Attributes["FTData"] != null)
				{
					sResult[2] = objXMLNode.Attributes["FTData"].Value;
				}
				else 
				{
					sResult[2] = DEFAULT_STRING;
				}
				#endregion FTData

				#region DTData
				if (objXMLNode.Attributes["DTData"] != null)
				{
					sResult[3] = objXMLNode.Attributes["DTData"].Value;
				}
				else 
				{
					sResult[3] = DEFAULT_STRING;
				}
				#endregion DTData


				#region LGR
				if (objXMLNode.Attributes["LGR"]  != null)
				{
					sResult[4] = objXMLNode.Attributes["LGR"].Value;
				}
				else 
				{
					sResult[4] = DEFAULT_STRING;
				}
				#endregion LGR
			}
			catch (NullReferenceException e)
			{
				// A null node, or one whose Attributes is null as it is for non-element nodes,
				// lands here and is rethrown with the original as inner exception.
				throw new ChannelConfigException("Unknown error while loding channel configuration.", e);
			}                       
			return sResult;
		}

		/// <summary>
		/// Each row of the table yields one call below and so two new CRChannel rows; the row's
		/// LEVEL text becomes the second new row's LEVEL.
		/// </summary>
		public void AppendCalibrationPoints(ref DataTable dtCalibrationPoints)
		{
			// Rows with bIsFlow equal to 1 add a flow/level pair; all other rows, including those
			// whose bIsFlow is DBNull, add pressure/level.
			for (int i = 0; i < dtCalibrationPoints.Rows.Count; i++)
			{
				// The as int? test matches only a boxed Int32 of 1; a column of another numeric
				// type, such as Int64 or Decimal, gives null and takes the pressure branch.
				if (dtCalibrationPoints.Rows[i]["bIsFlow"] as int? == 1)
				{	
					appendCalibrationPointsDepth(
						             dtCalibrationPoints.Rows[i]["FLOW"].ToString(),
									 dtCalibrationPoints.Rows[i]["LEVEL"].ToString(), 
									 true);
				}
				else
				{
					appendCalibrationPointsDepth(
						             dtCalibrationPoints.Rows[i]["PRESSURE"].ToString(), 
									 dtCalibrationPoints.Rows[i]["LEVEL"].ToString(), 
									 false);
				} 
			}
		}

		/// <summary>
		/// Adds two rows to the CRChannel table, a zero row and then a row with the caller's
		/// values; ids come from row counts, not from the ids already present.
		/// </summary>
		public void appendCalibrationPointsDepth(string sZero, string sFull, bool bIsFlow)
		{
			DataSet dsCRChannel;
            int iCPCount;                  

			// The set must hold a table named CRChannel, which the row code below uses without a
			// check; the row count, though, is read from the first table.
			dsCRChannel = Database.objDbCommonData.GetOneDataSetTable("CRChannel");
				
			#region populate zero and full points
			if (dsCRChannel.Tables.Count > 0)
			{
				// Counts the rows of the table in hand, so rows added by an earlier call count too.
				iCPCount = dsCRChannel.Tables[0].Rows.Count;
			}
			else
			{
				iCPCount = 0;
			}
			DataRow dr = dsCRChannel.Tables["CRChannel"].NewRow();

			// An empty table gets a zero row with every column set; otherwise only the flow or
			// pressure column is zeroed. The zero row takes the id after the existing rows.
			if (iCPCount == 0)
			{       
				dr["id"]       = iCPCount + 1;
				dr["LEVEL"]    = 0;
				dr["PRESSURE"] = 0;
				dr["bIsFlow"]  = bIsFlow ? (object)1 : DBNull.Value;
				dr["FLOW"]     = 0;
				dsCRChannel.Tables["CRChannel"].Rows.Add(dr);	
			}
			else
			{
				if (bIsFlow)
				{
					dr["FLOW"] = 0;
				}
				else
				{
					dr["PRESSURE"] = 0;
				}
				dr["id"]      = iCPCount + 1;
				dr["LEVEL"]   = 0;
				dr["bIsFlow"] = bIsFlow ? (object)1 : DBNull.Value;
				dsCRChannel.Tables["CRChannel"].Rows.Add(dr);	
			}
			dr = dsCRChannel.Tables["CRChannel"].NewRow();
			// The second row's id is the row count, zero row included, plus one; for example 3
			// existing rows give ids 4 and 5.
			iCPCount = dsCRChannel.Tables["CRChannel"].Rows.Count;
			dr["id"] = iCPCount + 1;
			dr["LEVEL"] = sFull;
			// The second row carries the caller's values: sFull goes into LEVEL and sZero into
			// FLOW or PRESSURE by bIsFlow, leaving the other column unset.
			if (bIsFlow)
			{
				dr["FLOW"] = sZero;
            }
			else
			{
				dr["PRESSURE"] = sZero;
			}
			// bIsFlow is written as 1 or DBNull, the same two forms AppendCalibrationPoints tells
			// apart in its input rows.
			dr["bIsFlow"] = bIsFlow ? (object)1 : DBNull.Value;
			dsCRChannel.Tables["CRChannel"].Rows.Add(dr);	
			
			#endregion
		}
	}
}
