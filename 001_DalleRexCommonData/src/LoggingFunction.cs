/*
 * Models one logged channel of a site: its type, readings type, units and data interval, and a
 * time-ordered list of LoggedDataBlock objects holding the readings. AddLoggedDataBlock converts
 * incoming readings to the channel's units and places each block by time, appending, prepending,
 * merging over overlapped blocks or fitting it into gaps. Reading back goes through one shared
 * cursor that GetFirstReading sets and GetNextReading advances an interval at a time;
 * UpdateStatistics and the cumulative-total builder use the same cursor, and no block can be added
 * while a pass is open. LoadXMLData and GetXMLData read and write the channel as XML under en-GB.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Xml;

namespace DalleRex.CommonData
{
	/// <summary>
	/// A logged channel of a site: its type, readings type, units, interval and the blocks of logged readings.
	/// </summary>
	public class LoggingFunction : IComparable
	{
		#region Constants
		/// <summary>
		/// Culture set on the thread while XML is read or written, so numbers and dates round-trip
		/// in one format; the caller's culture is restored afterwards.
		/// </summary>
		public const string DEFAULT_CULTURE = "en-GB";
		/// <summary>
		/// GetXMLData writes this prefix, a slash and XML_VERSION with two decimals as the root's
		/// xmlns attribute, ending in "/1.00" under en-GB.
		/// </summary>
		public const string XML_NAMESPACE_PREFIX = "http://www.loggerware.example/dallerex";
		private const string PLURAL_STRING_RESOURCE_SUFFIX = "Plural";
		private const int MAX_SITE_ID_LENGTH = 5;
		private const double XML_VERSION = 1d;
		private const string XML_HEADER = "PWLDML";

		/// <summary>
		/// Marker for a missing reading. It is a static field, not a constant, and most checks here
		/// compare with == while UpdateStatistics uses IsNoValueReading.
		/// </summary>
		public static double NO_VALUE = -9999.99;
		/// <summary>
		/// Reads strings from this assembly's DalleRex.CommonData.Language resources, not the
		/// entry-assembly manager behind Language.ResourceManager that
		/// PopulateDerivedLoggingFunction uses for block-type names.
		/// </summary>
		private static ResourceManager resourceManager = new ResourceManager("DalleRex.CommonData.Language", Assembly.GetExecutingAssembly());
		/// <summary>
		/// Seconds per unit, largest first. The order matters: GetMostAppropriateTimeUnitsDesc
		/// takes the first unit that divides an interval exactly, so 86400 s gives one day rather
		/// than 24 hours. A month here is 28 days and a year 365.
		/// </summary>
		public static DataIntervalUnitType[] DataIntervalUnitTypes = new DataIntervalUnitType[]
		{
			new DataIntervalUnitType("srYear",        31536000d),
			new DataIntervalUnitType("srMonth",       2419200d),
			new DataIntervalUnitType("srWeek",        604800d),
			new DataIntervalUnitType("srDay",         86400d),
			new DataIntervalUnitType("srHour",        3600d),
			new DataIntervalUnitType("srMinute",      60d),
			new DataIntervalUnitType("srSecond",      1d),
			new DataIntervalUnitType("srMilliSecond", 0.001)
		};
		#endregion

		#region Privates
		private bool m_IsRainGauge;
		private string ERROR_MESSAGE_FORMAT;
		private LoggingFunctionType m_Type;
		private ReadingsType m_ReadingsType;
		private Valmebex.Utilities.GenericDictionary m_CustomValues;
		private bool m_IsDerived;
		private object m_DerivedDataOrigin;
		private bool m_IgnoreIntervalsForReadingsRetrieval;
		private DataUnitsType m_DataUnits;
		private DateRange m_UpdateDates;
		private EventDataBlock m_DerivedEventDataBlock;

		/// <summary>
		/// Blocks kept in time order; DataStart and DataFinish read the first and last entries, and
		/// AddLoggedDataBlock keeps that order.
		/// </summary>
		private LoggedDataBlockList m_arLoggedDataBlock = new LoggedDataBlockList();
		/// <summary>
		/// Time of the next reading in a retrieval pass; tick 0 means no pass is open, and a date
		/// past year 1 makes AddLoggedDataBlock throw.
		/// </summary>
		private DateTime m_dtLoggedDataRetrievalReadingPosition = new DateTime(0L);
		private DataUnitsType m_objRetrievalDataUnits = new DataUnitsType();
		/// <summary>
		/// Cursor into the current block and reading; -1 in both means the next GetNextReading must
		/// search for the block holding the position.
		/// </summary>
		private int m_iLoggedDataRetrievalIndex = -1;
		private int m_iDataReadingRetrievalIndex = -1;
		private bool m_bSnapToNearestRetrivalDataReading = true;
		/// <summary>
		/// Set whenever blocks change, so the Range properties recompute on their next read.
		/// </summary>
		private bool m_bRecalculateStatistics = true;
		private double m_dRangeMin = NO_VALUE;
		private double m_dRangeMax = NO_VALUE;
		private double m_dRangeAverage = NO_VALUE;
		private double m_dRangeTotal = NO_VALUE;
		private string m_SiteName = "";
		private string m_Name = "";
		/// <summary>
		/// Fifteen minutes unless set; every time-to-index calculation below divides by this.
		/// </summary>
		private TimeSpan m_DataInterval = new TimeSpan(0, 0, 15, 0, 0);
		private ArrayList m_arDataLabels = new ArrayList();
		private DateTime m_FileTime = DateTime.MinValue;
		#endregion

		#region Constructors
		public LoggingFunction()
		{
			// The format is kept for the LDNoDataFoundException thrown in LoadXMLData.
			ERROR_MESSAGE_FORMAT = resourceManager.GetString("srNoLoggedDataFound");
		}

		public LoggingFunction(string name, string siteName, LoggingFunctionEnum loggingType, ReadingsTypeEnum readingsType, DataUnitsEnum dataUnitsType, TimeSpan dataInterval) : this()
		{
			Name = name;
			SiteName = siteName;
			// Type, ReadingsType and DataUnits are created on first read, so these assignments go
			// into fresh objects.
			Type.LoggingFunctionEnum = loggingType;
			this.ReadingsType.ReadingsTypeEnum = readingsType;
			DataInterval = dataInterval;
			DataUnits.DataUnitsEnum = dataUnitsType;
		}
		#endregion

		#region Accessors
		public bool IsRainGauge
		{
			get {return m_IsRainGauge;}
			set {m_IsRainGauge = value;}
		}

		public ArrayList DataLabels
		{
			get {return m_arDataLabels;}
			set {m_arDataLabels = value;}
		}

		public string SiteName
		{
			get {return m_SiteName;}
			set {m_SiteName = value;}
		}

		public string Name
		{
			get {return m_Name;}
			set {m_Name = value;}
		}

		public LoggingFunctionType Type
		{
			get
			{
				if (m_Type == null)
				{
					m_Type = new LoggingFunctionType();
				}
				return m_Type;
			}
			set {m_Type = value;}
		}

		public ReadingsType ReadingsType
		{
			get
			{
				if (m_ReadingsType == null)
				{
					m_ReadingsType = new ReadingsType();
				}
				return m_ReadingsType;
			}
			set {m_ReadingsType = value;}
		}

		public DataUnitsType DataUnits
		{
			get
			{
				if (m_DataUnits == null)
				{
					m_DataUnits = new DataUnitsType();
				}
				return m_DataUnits;
			}
			set {m_DataUnits = value;}
		}

		public TimeSpan DataInterval
		{
			get {return m_DataInterval;}
			set {m_DataInterval = value;}
		}

		/// <summary>
		/// The interval in its best-fitting unit, e.g. 900 s gives 15 for minutes.
		/// </summary>
		public double MostAppropriateDataIntervalUnits
		{
			get {return GetMostAppropriateTimeUnits(DataInterval);}
		}

		public string MostAppropriateDataIntervalUnitsDesc
		{
			get {return GetMostAppropriateTimeUnitsDesc(DataInterval);}
		}

		public DateTime DataStart
		{
			get
			{
				// An empty channel reports tick 0 for both DataStart and DataFinish.
				if (m_arLoggedDataBlock.Count > 0)
				{
					return m_arLoggedDataBlock[0].DataStart;
				}
				return new DateTime(0L);
			}
		}

		public DateTime FileDate
		{
			get {return m_FileTime;}
			set {m_FileTime = value;}
		}

		public DateTime DataFinish
		{
			get
			{
				if (m_arLoggedDataBlock.Count > 0)
				{
					return m_arLoggedDataBlock[m_arLoggedDataBlock.Count - 1].DataFinish;
				}
				return new DateTime(0L);
			}
		}

		public int NumPoints
		{
			get
			{
				int iCount = 0;
				foreach (LoggedDataBlock objBlock in m_arLoggedDataBlock)
				{
					iCount += objBlock.DataReadings.Count;
				}
				return iCount;
			}
		}

		public bool IsDerived
		{
			get {return m_IsDerived;}
			set {m_IsDerived = value;}
		}

		public object DerivedDataOrigin
		{
			get {return m_DerivedDataOrigin;}
			set {m_DerivedDataOrigin = value;}
		}

		public EventDataBlock DerivedEventDataBlock
		{
			get {return m_DerivedEventDataBlock;}
		}

		public bool IgnoreIntervalsForReadingsRetrieval
		{
			get {return m_IgnoreIntervalsForReadingsRetrieval;}
			set {m_IgnoreIntervalsForReadingsRetrieval = value;}
		}

		public string FullDescription
		{
			get
			{
				// Derived marker, interval number and unit text, then the readings type when
				// known, then the name; e.g. a 900 s interval gives "15" followed by the plural
				// minute text.
				return string.Format("{0}{1} {2}{3} {4}",
					IsDerived ? resourceManager.GetString("srDerived") + " " : "",
					MostAppropriateDataIntervalUnits.ToString(),
					MostAppropriateDataIntervalUnitsDesc,
					(ReadingsTypeEnum)this.ReadingsType != ReadingsTypeEnum.Unknown ? string.Format(" {0}", this.ReadingsType.ToString()) : "",
					Name);
			}
		}

		public string ShortDescription
		{
			get
			{
				if (IsDerived)
				{
					return resourceManager.GetString("srDerived") + " " + Name;
				}
				if ((ReadingsTypeEnum)this.ReadingsType != ReadingsTypeEnum.Unknown)
				{
					return string.Format("{0} ({1})", Name, this.ReadingsType.ToString());
				}
				return Name;
			}
		}

		public double RangeMin
		{
			get
			{
				// Each Range getter recomputes only after a change, but a recompute runs a full
				// retrieval pass, so reading one during a caller's own GetNextReading loop moves
				// that loop's cursor.
				UpdateStatistics();
				return m_dRangeMin;
			}
		}

		public double RangeMax
		{
			get
			{
				UpdateStatistics();
				return m_dRangeMax;
			}
		}

		public double RangeAverage
		{
			get
			{
				UpdateStatistics();
				return m_dRangeAverage;
			}
		}

		public double RangeTotal
		{
			get
			{
				UpdateStatistics();
				return m_dRangeTotal;
			}
		}

		public int LoggedDataBlockCount
		{
			get {return m_arLoggedDataBlock.Count;}
		}

		public Valmebex.Utilities.GenericDictionary CustomValues
		{
			get
			{
				if (m_CustomValues == null)
				{
					m_CustomValues = new Valmebex.Utilities.GenericDictionary();
				}
				return m_CustomValues;
			}
		}
		#endregion

		#region Public methods
		public override string ToString()
		{
			return GetType().Name + " {" + SiteName + " - " + FullDescription + " " + DataStart.ToString() + "-" + DataFinish.ToString() + "}";
		}

		public int CompareTo(object obj)
		{
			LoggingFunction objLoggingFunction = obj as LoggingFunction;
			// obj must be a LoggingFunction, as any other object makes the as cast null and the
			// call throws. Ordering is by DataStart only.
			return DataStart.CompareTo(objLoggingFunction.DataStart);
		}

		public void SetUpdateDates(DateRange dateRange)
		{
			m_UpdateDates = dateRange;
		}

		public DateRange GetUpdateDates()
		{
			// Falls back to the span of the stored blocks when no range has been set.
			if (m_UpdateDates == null)
			{
				return new DateRange(DataStart, DataFinish);
			}
			return m_UpdateDates;
		}

		public void ClearDataBlocks()
		{
			m_arLoggedDataBlock.Clear();
			m_bRecalculateStatistics = true;
		}

		public ArrayList GetDataBlocks()
		{
			// A new list, but the blocks in it are the same objects as in this channel.
			return new ArrayList(m_arLoggedDataBlock);
		}

		public void AddDataBlock(LoggedDataBlock loggedDataBlock)
		{
			m_arLoggedDataBlock.Add(loggedDataBlock);
			m_bRecalculateStatistics = true;
		}

		public bool HasFilledValues()
		{
			foreach (object objBlock in m_arLoggedDataBlock)
			{
				// True as soon as any block has a fill-flag array of non-zero length, whatever the
				// flags hold.
				if (((LoggedDataBlock)objBlock).m_bFilled.Length != 0)
				{
					return true;
				}
			}
			return false;
		}

		public bool IsEqualTo(LoggingFunction loggingFunction)
		{
			// Compares name, site, block count and then each block by LoggedDataBlock.IsEqualTo in
			// order; type, units and interval are not compared.
			if (loggingFunction == null
				|| loggingFunction.Name != Name
				|| loggingFunction.GetDataBlocks().Count != GetDataBlocks().Count
				|| loggingFunction.SiteName != SiteName)
			{
				return false;
			}
			int iIndex = 0;
			foreach (object objBlock in GetDataBlocks())
			{
				if (!((LoggedDataBlock)objBlock).IsEqualTo((LoggedDataBlock)loggingFunction.GetDataBlocks()[iIndex]))
				{
					return false;
				}
				iIndex++;
			}
			return true;
		}

		public bool CheckNewDataPhasing(DateTime dtNewDataStart)
		{
			// Checks that a new block falls on this channel's reading grid; e.g. with a 900 s
			// interval and DataStart 10:00, a start of 10:30 gives -1800, which divides evenly,
			// while 10:05 gives a remainder of -300 and fails. An empty channel accepts any start.
			TimeSpan tsDifference = DataStart - dtNewDataStart;
			if (m_arLoggedDataBlock.Count != 0)
			{
				return (long)tsDifference.TotalSeconds % (long)DataInterval.TotalSeconds == 0L;
			}
			return true;
		}

		public bool DoesLoggingFunctionEquate(LoggingFunction objLoggingFunction)
		{
			// Same logging type and same readings type; units, interval and names are ignored.
			return (LoggingFunctionEnum)Type == (LoggingFunctionEnum)objLoggingFunction.Type
				&& (ReadingsTypeEnum)this.ReadingsType == (ReadingsTypeEnum)objLoggingFunction.ReadingsType;
		}

		public static double GetMostAppropriateTimeUnits(TimeSpan tsValue)
		{
			// Gets the unit text first, then matches it, upper-cased, against each unit's singular
			// and plural resource text to find the divisor; e.g. 7200 s gives the plural hour
			// text, which matches srHourPlural, so 7200 / 3600 = 2. If no text matches, the
			// seconds come back unchanged.
			double dUnits = tsValue.TotalSeconds;
			string strDesc = GetMostAppropriateTimeUnitsDesc(tsValue).ToUpper();
			foreach (DataIntervalUnitType objUnitType in DataIntervalUnitTypes)
			{
				if (strDesc == resourceManager.GetString(objUnitType.ResourceID).ToUpper()
					|| strDesc == resourceManager.GetString(objUnitType.ResourceID + PLURAL_STRING_RESOURCE_SUFFIX).ToUpper())
				{
					dUnits /= objUnitType.Multiplier;
					break;
				}
			}
			return dUnits;
		}

		public static string GetMostAppropriateTimeUnitsDesc(TimeSpan a_tsValue)
		{
			return GetMostAppropriateTimeUnitsDesc(a_tsValue, false);
		}

		public static string GetMostAppropriateTimeUnitsDesc(TimeSpan a_tsValue, bool a_blnAbbreviated)
		{
			// Under one second the unit is milliseconds; otherwise it is the first unit, largest
			// first, whose length divides the seconds exactly, e.g. 90 s gives 90 % 60 = 30 and so
			// seconds, while 7200 s gives hours.
			string strResourceID = "srSecond";
			double dUnits = a_tsValue.TotalSeconds;
			if (a_tsValue.TotalSeconds < 1d)
			{
				strResourceID = "srMilliSecond";
				dUnits *= 1000d;
			}
			else
			{
				foreach (DataIntervalUnitType objUnitType in DataIntervalUnitTypes)
				{
					if (a_tsValue.TotalSeconds % objUnitType.Multiplier == 0d)
					{
						strResourceID = objUnitType.ResourceID;
						dUnits /= objUnitType.Multiplier;
						break;
					}
				}
			}
			// The abbreviated form adds "Abr" only to second and minute and never a plural; the
			// full form adds "Plural" unless the count rounds to 1 at four decimals, so 60 s gives
			// srMinute and 120 s srMinutePlural.
			if (a_blnAbbreviated)
			{
				if (strResourceID == "srSecond" || strResourceID == "srMinute")
				{
					strResourceID += "Abr";
				}
			}
			else if (!IsZeroValue(dUnits - 1d))
			{
				strResourceID += PLURAL_STRING_RESOURCE_SUFFIX;
			}
			return resourceManager.GetString(strResourceID);
		}

		public static DataUnitsEnum GetDefaultUnits(LoggingFunctionEnum eLoggingFunction)
		{
			// Logging types with no case below get Unknown units.
			DataUnitsEnum eUnits = DataUnitsEnum.Unknown;
			switch (eLoggingFunction)
			{
				case LoggingFunctionEnum.Flow:
					eUnits = DataUnitsEnum.LitresPerSecond;
					break;
				case LoggingFunctionEnum.Pressure:
					eUnits = DataUnitsEnum.Bar;
					break;
				case LoggingFunctionEnum.Depth:
					eUnits = DataUnitsEnum.Metres;
					break;
				case LoggingFunctionEnum.Volume:
					eUnits = DataUnitsEnum.CubicMetres;
					break;
				case LoggingFunctionEnum.Chlorine:
					eUnits = DataUnitsEnum.MilliGramsPerLitre;
					break;
				case LoggingFunctionEnum.Colour:
					eUnits = DataUnitsEnum.Hazen;
					break;
				case LoggingFunctionEnum.Turbidity:
					eUnits = DataUnitsEnum.NTU;
					break;
				case LoggingFunctionEnum.Temperature:
					eUnits = DataUnitsEnum.DegreesCentigrade;
					break;
				case LoggingFunctionEnum.Rainfall:
					eUnits = DataUnitsEnum.MilliMetresPerHour;
					break;
				case LoggingFunctionEnum.REDOX:
					eUnits = DataUnitsEnum.Volts;
					break;
				case LoggingFunctionEnum.pH:
					eUnits = DataUnitsEnum.Unitless;
					break;
				case LoggingFunctionEnum.DissolvedOxygen:
					eUnits = DataUnitsEnum.MilliGramsPerLitre;
					break;
				case LoggingFunctionEnum.Conductivity:
					eUnits = DataUnitsEnum.MicroSiemens;
					break;
				case LoggingFunctionEnum.Height:
					eUnits = DataUnitsEnum.Metres;
					break;
			}
			return eUnits;
		}

		public LoggingFunction CreateDerivedCumulativeTotalLoggingFunction(TimeSpan tsInterval, DataUnitsEnum eDataUnits)
		{
			LoggingFunction objDerived = null;
			// Only Average readings are totalled; any other readings type, or a channel with no
			// first reading, returns null.
			if ((ReadingsTypeEnum)this.ReadingsType == ReadingsTypeEnum.Average)
			{
				double dReading;
				DateTime dtStart;
				ArrayList arTotals = new ArrayList();
				double dTotal = 0d;
				if (GetFirstReading(out dReading, out dtStart))
				{
					objDerived = new LoggingFunction();
					objDerived.DataInterval = tsInterval;
					objDerived.DataUnits = (DataUnitsType)eDataUnits;
					objDerived.IsDerived = true;
					objDerived.DerivedDataOrigin = this;
					objDerived.Name = Name;
					objDerived.ReadingsType = (ReadingsType)ReadingsTypeEnum.CumulativeTotal;
					objDerived.SiteName = SiteName;
					// The derived channel shares this channel's Type object rather than a copy.
					objDerived.Type = Type;
					DateTime dtReading;
					do
					{
						// Scales each reading by the interval over a day, reading / 24 / (3600 /
						// interval seconds); e.g. with 900 s there are 4 intervals per hour, so a
						// reading of 96 adds 96 / 24 / 4 = 1 to the running total.
						double dVolume = dReading / 24d / (3600d / DataInterval.TotalSeconds);
						dTotal += dVolume;
						arTotals.Add(dTotal);
					} while (GetNextReading(out dReading, out dtReading));
					// One block of running totals from the first reading's time; source and target
					// units are the same, so nothing is converted.
					objDerived.AddLoggedDataBlock(dtStart, arTotals, (DataUnitsEnum)objDerived.DataUnits, new bool[0]);
				}
			}
			return objDerived;
		}

		public LoggingFunction Clone()
		{
			// A shallow copy: the block list is new, but the blocks, the Type, ReadingsType and
			// DataUnits objects, the custom values and the data labels are shared with the
			// original, and the retrieval cursor is copied as it stands.
			LoggingFunction objClone = MemberwiseClone() as LoggingFunction;
			objClone.m_arLoggedDataBlock = new LoggedDataBlockList();
			objClone.m_arLoggedDataBlock.AddRange(m_arLoggedDataBlock);
			return objClone;
		}

		public static bool IsZeroValue(double dValue)
		{
			return IsZeroValue(dValue, 4);
		}

		public static bool IsZeroValue(double dValue, int iDecimalPlaces)
		{
			// Scales by 10 to the given places and rounds half away from zero; at 4 places 0.00004
			// gives 0.4, rounds to 0 and counts as zero, while 0.00006 gives 0.6, rounds to 1 and
			// does not.
			return Math.Round(dValue * Math.Pow(10d, iDecimalPlaces), MidpointRounding.AwayFromZero) == 0d;
		}

		public static bool IsNoValueReading(double dValue)
		{
			// Scales by 100 and truncates both sides toward zero, so a reading that differs from
			// NO_VALUE only below the hundredths counts as no value.
			return (int)(dValue * 100d) == (int)(NO_VALUE * 100d);
		}

		public bool IsCumulative()
		{
			return this.ReadingsType.ReadingsTypeEnum == ReadingsTypeEnum.CumulativeTotal;
		}

		public bool IsFlow()
		{
			return Type.LoggingFunctionEnum == LoggingFunctionEnum.Flow;
		}

		public void PopulateDerivedLoggingFunction(EventData objSourceEventData, string a_strSiteName, string a_strChannel, TimeSpan a_tsInterval, EventDataBlockTypes a_enEventDataBlockType, DateTime a_dtLoggingStart, DateTime a_dtLoggingEnd)
		{
			SiteName = a_strSiteName;
			// The derived channel is reset to unknown type and units with average readings, and is
			// named a_strChannel, a space and the entry-assembly resource "sr" plus the block
			// type's name.
			Type = (LoggingFunctionType)LoggingFunctionEnum.Unknown;
			this.ReadingsType = (ReadingsType)ReadingsTypeEnum.Average;
			Name = a_strChannel + " " + Language.ResourceManager.GetString("sr" + a_enEventDataBlockType.ToString());
			IsDerived = true;
			DerivedDataOrigin = objSourceEventData;
			DataUnits = (DataUnitsType)DataUnitsEnum.Unknown;
			DataInterval = a_tsInterval;
			IgnoreIntervalsForReadingsRetrieval = false;
			CustomValues["LoggingStartTime"] = a_dtLoggingStart;
			m_DerivedEventDataBlock = objSourceEventData.GetEventDataBlock(a_enEventDataBlockType, a_strChannel);
			// LastRead is used only when the block is found and CustomValues already contains
			// "LoggingEndTime"; it must then be in dd/MM/yyyy HH:mm:ss form, parsed with the
			// current culture, or ParseExact throws, and an absent LastRead reads as "" and throws
			// too. Otherwise a_dtLoggingEnd is stored.
			if (m_DerivedEventDataBlock != null && CustomValues.ContainsKey("LoggingEndTime"))
			{
				CustomValues["LoggingEndTime"] = DateTime.ParseExact(m_DerivedEventDataBlock.ExtraParameters["LastRead"], "dd/MM/yyyy HH:mm:ss", null);
				return;
			}
			CustomValues["LoggingEndTime"] = a_dtLoggingEnd;
		}

		/// <summary>
		/// Readings are converted in place into this channel's units before merging, so the
		/// caller's list changes. NO_VALUE readings stay NO_VALUE.
		/// </summary>
		public LoggedDataBlock AddLoggedDataBlock(DateTime dtStart, ArrayList lstDataReadings, DataUnitsEnum eDataType, bool[] bFilled)
		{
			// The phase check runs before the readings are converted, but the pass check further
			// down runs after, so a throw there leaves the caller's list already converted.
			if (!CheckNewDataPhasing(dtStart))
			{
				throw new LoggedDataException(string.Format("{0} {1} {2} {3}",
					resourceManager.GetString("srDataOutOfPhase"),
					DataStart.ToString("T"),
					resourceManager.GetString("srNew"),
					dtStart.ToString("T")));
			}

			if (eDataType != (DataUnitsEnum)DataUnits)
			{
				for (int i = 0; i < lstDataReadings.Count; i++)
				{
					if ((double)lstDataReadings[i] != NO_VALUE)
					{
						lstDataReadings[i] = DataUnitsType.ConvertUnits((double)lstDataReadings[i], eDataType, (DataUnitsEnum)DataUnits);
					}
				}
			}

			// A retrieval pass is open from GetFirstReading until GetNextReading clears the
			// position back to tick 0, and no block can be added until then.
			if (m_dtLoggedDataRetrievalReadingPosition.Year > 1)
			{
				throw new LoggedDataException(resourceManager.GetString("srUnableToAddData"));
			}

			LoggedDataBlock objNewBlock = new LoggedDataBlock(this);
			objNewBlock.DataStart = dtStart;
			// An empty list still gives a block with one NO_VALUE reading, so every block holds at
			// least one reading.
			if (lstDataReadings.Count == 0)
			{
				objNewBlock.DataReadings.Add(NO_VALUE);
			}
			else
			{
				objNewBlock.DataReadings.AddRange(lstDataReadings);
			}
			// Fill flags are copied, so the caller's array is not shared; their count may be less
			// than the readings, and zero means the block has none.
			objNewBlock.m_bFilled = new bool[bFilled.Length];
			int iReading = 0;
			foreach (bool bIsFilled in bFilled)
			{
				objNewBlock.m_bFilled[iReading] = bIsFilled;
				iReading++;
			}
			// Gaps and values are found from every reading, with or without fill flags.
			foreach (double dReading in objNewBlock.DataReadings)
			{
				objNewBlock.m_bHasGaps = objNewBlock.m_bHasGaps || dReading == NO_VALUE;
				objNewBlock.m_bHasValues = objNewBlock.m_bHasValues || dReading != NO_VALUE;
			}

			int iFirstBlock, iLastBlock;
			// Placement: after all blocks when it starts after DataFinish or the list is empty,
			// before all when it ends by DataStart, merged when it overlaps, and otherwise fitted
			// into gaps.
			if (m_arLoggedDataBlock.Count == 0 || objNewBlock.DataStart > DataFinish)
			{
				m_arLoggedDataBlock.Add(objNewBlock);
			}
			else if (objNewBlock.DataFinish <= DataStart)
			{
				m_arLoggedDataBlock.Insert(0, objNewBlock);
			}
			else if (BlockOverlaps(objNewBlock, out iFirstBlock, out iLastBlock))
			{
				// drop the blocks lying wholly between the first and last overlapped blocks
				while (iLastBlock - iFirstBlock > 1)
				{
					// e.g. first 1 and last 4: index 3 and then index 2 are removed, and the old
					// block 4 slides to index 2, which iLastBlock now names.
					iLastBlock--;
					m_arLoggedDataBlock.RemoveAt(iLastBlock);
				}

				ArrayList arMerged = new ArrayList();
				DateTime dtMergedStart = objNewBlock.DataStart;
				LoggedDataBlock objFirst = m_arLoggedDataBlock[iFirstBlock];
				if (objNewBlock.DataStart > objFirst.DataStart)
				{
					// Keeps the first block's readings before the new start, counted in whole
					// intervals; e.g. starts of 10:00 and 10:45 with 900 s keep 3 readings, and
					// the merged block starts at 10:00.
					int iLeading = (int)((objNewBlock.DataStart - objFirst.DataStart).TotalSeconds / DataInterval.TotalSeconds);
					for (int i = 0; i < iLeading; i++)
					{
						arMerged.Add(objFirst.DataReadings[i]);
					}
					dtMergedStart = objFirst.DataStart;
				}
				arMerged.AddRange(objNewBlock.DataReadings);

				LoggedDataBlock objLast = m_arLoggedDataBlock[iLastBlock];
				if (objNewBlock.DataFinish < objLast.DataFinish)
				{
					// Keeps the last block's readings after the new finish; e.g. 8 readings ending
					// 12:00, a new finish of 11:30 and 900 s give 8 - 2 = 6, so indexes 6 and 7
					// are kept.
					int iTrailingStart = objLast.DataReadings.Count - (int)((objLast.DataFinish - objNewBlock.DataFinish).TotalSeconds / DataInterval.TotalSeconds);
					for (int i = iTrailingStart; i < objLast.DataReadings.Count; i++)
					{
						arMerged.Add(objLast.DataReadings[i]);
					}
				}

				// The higher index goes first so the lower one stays valid; when only one block
				// was overlapped it is removed once.
				m_arLoggedDataBlock.RemoveAt(iLastBlock);
				if (iFirstBlock != iLastBlock)
				{
					m_arLoggedDataBlock.RemoveAt(iFirstBlock);
				}
				objNewBlock.DataStart = dtMergedStart;
				// The new block becomes the merged block, so it is the one stored and returned.
				objNewBlock.DataReadings = arMerged;
				m_arLoggedDataBlock.Insert(iFirstBlock, objNewBlock);
			}
			else
			{
				// No block intersects the new one here. For each neighbouring pair it is inserted
				// whole if it lies strictly between them; where the pair is not exactly one second
				// apart, the parts of it after the earlier block's finish and up to the later
				// block's start are cut out with GetDataFrom and GetDataUpto and inserted as a
				// separate block, and the loop goes on.
				for (int i = 1; i < m_arLoggedDataBlock.Count; i++)
				{
					if (objNewBlock.DataStart > m_arLoggedDataBlock[i - 1].DataFinish && objNewBlock.DataFinish < m_arLoggedDataBlock[i].DataStart)
					{
						m_arLoggedDataBlock.Insert(i, objNewBlock);
						break;
					}
					if (!m_arLoggedDataBlock[i - 1].DataFinish.AddSeconds(1d).Equals(m_arLoggedDataBlock[i].DataStart))
					{
						LoggedDataBlock objGapBlock = null;
						if (objNewBlock.DataStart <= m_arLoggedDataBlock[i - 1].DataFinish && m_arLoggedDataBlock[i - 1].DataFinish <= objNewBlock.DataFinish)
						{
							objGapBlock = objNewBlock.GetDataFrom(m_arLoggedDataBlock[i - 1].DataFinish.AddSeconds(1d));
						}
						if (objNewBlock.DataStart <= m_arLoggedDataBlock[i].DataStart && m_arLoggedDataBlock[i].DataStart <= objNewBlock.DataFinish.AddSeconds(1d))
						{
							if (objGapBlock == null)
							{
								objGapBlock = objNewBlock.GetDataUpto(m_arLoggedDataBlock[i].DataStart.AddSeconds(-1d));
							}
							else
							{
								objGapBlock = objGapBlock.GetDataUpto(m_arLoggedDataBlock[i].DataStart.AddSeconds(-1d));
							}
						}
						if (objGapBlock != null)
						{
							m_arLoggedDataBlock.Insert(i, objGapBlock);
						}
					}
				}
			}
			m_bRecalculateStatistics = true;
			// On the gap-fitting path the block returned may not itself be in the list.
			return objNewBlock;
		}

		/// <summary>
		/// Merges every block of another channel, converting a copy of its readings from its units.
		/// </summary>
		public void AddLoggedDataBlock(LoggingFunction objLoggingFunction)
		{
			// Blocks go in in the other channel's order, each checked for phase against this
			// channel, so a throw part way leaves the earlier blocks already merged.
			foreach (LoggedDataBlock objBlock in objLoggingFunction.m_arLoggedDataBlock)
			{
				AddLoggedDataBlock(objBlock.DataStart, new ArrayList(objBlock.DataReadings), (DataUnitsEnum)objLoggingFunction.DataUnits, objBlock.m_bFilled);
			}
		}

		public void AddLoggedDataBlock(DateTime dtStart, ArrayList arReadings, DataUnitsEnum eDataType)
		{
			AddLoggedDataBlock(dtStart, arReadings, eDataType, new bool[0]);
		}

		public LoggedDataBlock AddLoggedDataBlock(DateTime dtStart, double[] arReadings, DataUnitsEnum eDataType)
		{
			// Copies the array into a new list, so the caller's array is never converted in place.
			ArrayList arList = new ArrayList();
			foreach (double dReading in arReadings)
			{
				arList.Add(dReading);
			}
			return AddLoggedDataBlock(dtStart, arList, eDataType, new bool[0]);
		}

		/// <summary>
		/// Every GetFirstReading overload ends in the last one below. Those without a start use
		/// DataStart, those without units use DataUnits, and those without a snap flag reuse the
		/// stored m_bSnapToNearestRetrivalDataReading, which each call then overwrites with the
		/// flag it used.
		/// </summary>
		public bool GetFirstReading(out double dReading, out DateTime dtReading, DateTime dtStart)
		{
			return GetFirstReading(out dReading, out dtReading, dtStart, DataUnits, m_bSnapToNearestRetrivalDataReading);
		}

		public bool GetFirstReading(out double dReading, out DateTime dtReading, DateTime dtStart, bool bSnapToNearestReading)
		{
			return GetFirstReading(out dReading, out dtReading, dtStart, DataUnits, bSnapToNearestReading);
		}

		public bool GetFirstReading(out double dReading, out DateTime dtReading)
		{
			return GetFirstReading(out dReading, out dtReading, DataStart, DataUnits, m_bSnapToNearestRetrivalDataReading);
		}

		public bool GetFirstReading(out double dReading, out DateTime dtReading, bool bSnapToNearestReading)
		{
			return GetFirstReading(out dReading, out dtReading, DataStart, DataUnits, bSnapToNearestReading);
		}

		public bool GetFirstReading(out double dReading, out DateTime dtReading, DataUnitsEnum eDataUnits)
		{
			return GetFirstReading(out dReading, out dtReading, DataStart, (DataUnitsType)eDataUnits, m_bSnapToNearestRetrivalDataReading);
		}

		public bool GetFirstReading(out double dReading, out DateTime dtReading, DateTime dtStart, DataUnitsEnum eDataUnits)
		{
			return GetFirstReading(out dReading, out dtReading, dtStart, (DataUnitsType)eDataUnits, m_bSnapToNearestRetrivalDataReading);
		}

		public bool GetFirstReading(out double dReading, out DateTime dtReading, DataUnitsEnum eDataUnits, bool bSnapToNearestReading)
		{
			return GetFirstReading(out dReading, out dtReading, DataStart, (DataUnitsType)eDataUnits, bSnapToNearestReading);
		}

		public bool GetFirstReading(out double dReading, out DateTime dtReading, DateTime dtStart, DataUnitsType objDataUnits, bool bSnapToNearestReading)
		{
			return GetFirstReading(out dReading, out dtReading, dtStart, objDataUnits, bSnapToNearestReading, false);
		}

		public bool GetFirstReading(out double dReading, out DateTime dtReading, DateTime dtStart, DataUnitsType objDataUnits, bool bSnapToNearestReading, bool bStartAtFirstValidReading)
		{
			bool bFilled = false;
			return GetFirstReading(out dReading, out dtReading, dtStart, objDataUnits, bSnapToNearestReading, bStartAtFirstValidReading, out bFilled);
		}

		public bool GetFirstReading(out double dReading, out DateTime dtReading, DateTime dtStart, DataUnitsType objDataUnits, bool bSnapToNearestReading, bool bStartAtFirstValidReading, out bool bFilled)
		{
			m_bSnapToNearestRetrivalDataReading = bSnapToNearestReading;
			m_dtLoggedDataRetrievalReadingPosition = dtStart;
			// With bStartAtFirstValidReading a start before the data is moved up to DataStart.
			if (bStartAtFirstValidReading && m_dtLoggedDataRetrievalReadingPosition < DataStart)
			{
				m_dtLoggedDataRetrievalReadingPosition = DataStart;
			}
			m_objRetrievalDataUnits = objDataUnits;
			// Ignore mode walks readings by position from the first reading of the first block.
			if (IgnoreIntervalsForReadingsRetrieval)
			{
				m_iLoggedDataRetrievalIndex = 0;
				m_iDataReadingRetrievalIndex = 0;
			}
			else
			{
				// The block is found again from dtStart, not from where an earlier pass stopped.
				m_iLoggedDataRetrievalIndex = -1;
				m_iDataReadingRetrievalIndex = -1;
			}
			dReading = NO_VALUE;
			bool bValidReading = false;
			dtReading = new DateTime();
			bFilled = false;
			// With no blocks this returns false without a read, and the position stays at dtStart;
			// otherwise the first read is bounded by the last block's finish.
			return m_arLoggedDataBlock.Count > 0
				&& GetNextReading(out dReading, out dtReading, m_arLoggedDataBlock[m_arLoggedDataBlock.Count - 1].DataFinish, ref bValidReading, out bFilled);
		}

		public bool GetNextReading(out double dReading, out DateTime dtReading)
		{
			// Needs at least one block, since it indexes the last one for the bound.
			return GetNextReading(out dReading, out dtReading, m_arLoggedDataBlock[m_arLoggedDataBlock.Count - 1].DataFinish);
		}

		public bool GetNextReading(out double dReading, out DateTime dtReading, DateTime dtFinish)
		{
			bool bValidReading = false;
			return GetNextReading(out dReading, out dtReading, dtFinish, ref bValidReading);
		}

		public bool GetNextReading(out double dReading, out DateTime dtReading, DateTime dtFinish, ref bool bValidReading)
		{
			bool bFilled = false;
			return GetNextReading(out dReading, out dtReading, dtFinish, ref bValidReading, out bFilled);
		}

		public bool GetNextReading(out double dReading, out DateTime dtReading, DateTime dtFinish, ref bool bValidReading, out bool bFilled)
		{
			bool bResult = false;
			bValidReading = false;
			dReading = NO_VALUE;
			bFilled = false;
			// In a gap the reading stays NO_VALUE and dtReading is the position before it
			// advances, yet the call still returns true.
			dtReading = m_dtLoggedDataRetrievalReadingPosition;

			if (IgnoreIntervalsForReadingsRetrieval)
			{
				// Ignore mode: at the end of a block move to reading 0 of the next; the pass ends
				// once the block index passes the last block.
				if (m_iDataReadingRetrievalIndex >= m_arLoggedDataBlock[m_iLoggedDataRetrievalIndex].DataReadings.Count)
				{
					m_iLoggedDataRetrievalIndex++;
					m_iDataReadingRetrievalIndex = 0;
				}
				bResult = m_iLoggedDataRetrievalIndex < m_arLoggedDataBlock.Count;
				if (bResult)
				{
					LoggedDataBlock objBlock = m_arLoggedDataBlock[m_iLoggedDataRetrievalIndex];
					dReading = objBlock[m_iDataReadingRetrievalIndex];
					bFilled = objBlock.m_bFilled.Length != 0 && objBlock.m_bFilled[m_iDataReadingRetrievalIndex];
					m_iDataReadingRetrievalIndex++;
					// dtReading here is the block start plus the already-advanced index taken as
					// seconds, so the first reading of a block is dated one second after its
					// start, and readings in this mode are not converted to the retrieval units.
					dtReading = objBlock.DataStart.AddSeconds(m_iDataReadingRetrievalIndex);
				}
			}
			else
			{
				// Snapping lets a reading match within half an interval of the position; e.g. with
				// 900 s a reading at 10:15 serves any position from 10:07:30 to 10:22:30. Without
				// snapping the match must be exact.
				double dTolerance = m_bSnapToNearestRetrivalDataReading ? DataInterval.TotalSeconds / 2d : 0d;
				// The pass continues while the position is before the given finish plus that
				// tolerance.
				bResult = m_dtLoggedDataRetrievalReadingPosition < dtFinish.AddSeconds(dTolerance);
				if (bResult)
				{
					// First try the next reading of the current block; this fails when the cursor
					// was reset, and then the blocks are searched for the position.
					if (GetNextDataReading(ref dReading, ref dtReading, out bFilled))
					{
						bValidReading = true;
					}
					else
					{
						for (int iBlock = 0; iBlock < m_arLoggedDataBlock.Count; iBlock++)
						{
							// A block is passed over when the position has reached the next
							// block's start less the tolerance, or this block's finish plus it.
							bool bPastBlock = (iBlock < m_arLoggedDataBlock.Count - 1
									&& m_dtLoggedDataRetrievalReadingPosition >= m_arLoggedDataBlock[iBlock + 1].DataStart.AddSeconds(-dTolerance))
								|| m_dtLoggedDataRetrievalReadingPosition >= m_arLoggedDataBlock[iBlock].DataFinish.AddSeconds(dTolerance);
							if (bPastBlock)
							{
								m_iLoggedDataRetrievalIndex = iBlock + 1;
								continue;
							}

							// The position lies in a gap before this block, so there is no reading
							// and the block index is cleared.
							if (m_dtLoggedDataRetrievalReadingPosition < m_arLoggedDataBlock[iBlock].DataStart.AddSeconds(-dTolerance))
							{
								m_iLoggedDataRetrievalIndex = -1;
								break;
							}

							m_iLoggedDataRetrievalIndex = iBlock;
							// Slides a window of plus or minus the tolerance across the block's
							// reading times until it holds the position; e.g. start 10:00, 900 s
							// and position 10:20 miss the 10:00 window and match the 10:15 one,
							// reading index 1.
							DateTime dtWindowStart = m_arLoggedDataBlock[iBlock].DataStart.AddSeconds(-dTolerance);
							DateTime dtWindowEnd = m_arLoggedDataBlock[iBlock].DataStart.AddSeconds(dTolerance);
							bValidReading = false;
							m_iDataReadingRetrievalIndex = 0;
							while (m_iDataReadingRetrievalIndex < m_arLoggedDataBlock[iBlock].DataReadings.Count)
							{
								if (m_dtLoggedDataRetrievalReadingPosition >= dtWindowStart && m_dtLoggedDataRetrievalReadingPosition <= dtWindowEnd)
								{
									bValidReading = GetNextDataReading(ref dReading, ref dtReading, out bFilled);
									break;
								}
								dtWindowStart = dtWindowStart.AddSeconds(DataInterval.TotalSeconds);
								dtWindowEnd = dtWindowEnd.AddSeconds(DataInterval.TotalSeconds);
								m_iDataReadingRetrievalIndex++;
							}
							// No window matched, so the cursor is cleared and the next call
							// searches again.
							if (!bValidReading)
							{
								m_iLoggedDataRetrievalIndex = -1;
								m_iDataReadingRetrievalIndex = -1;
							}
							break;
						}
					}
					// The position moves on by one interval whether or not a reading was found.
					m_dtLoggedDataRetrievalReadingPosition = m_dtLoggedDataRetrievalReadingPosition.AddSeconds(DataInterval.TotalSeconds);
				}
				else
				{
					// Past the data the position is cleared to tick 0, which ends the pass for
					// AddLoggedDataBlock.
					if (m_arLoggedDataBlock.Count == 0 || m_dtLoggedDataRetrievalReadingPosition >= m_arLoggedDataBlock[m_arLoggedDataBlock.Count - 1].DataFinish)
					{
						m_dtLoggedDataRetrievalReadingPosition = new DateTime(0L);
					}
					m_iLoggedDataRetrievalIndex = -1;
					m_iDataReadingRetrievalIndex = -1;
				}

				// Real readings are converted from the stored units to the units chosen in
				// GetFirstReading; a NO_VALUE at least one interval past the last block's finish
				// ends the pass.
				if (dReading != NO_VALUE)
				{
					dReading = DataUnitsType.ConvertUnits(dReading, (DataUnitsEnum)DataUnits, (DataUnitsEnum)m_objRetrievalDataUnits);
				}
				else if (m_arLoggedDataBlock.Count == 0
					|| m_dtLoggedDataRetrievalReadingPosition >= m_arLoggedDataBlock[m_arLoggedDataBlock.Count - 1].DataFinish.AddSeconds(DataInterval.TotalSeconds))
				{
					bResult = false;
					// The pass is over here too, so new blocks can be added again.
					m_dtLoggedDataRetrievalReadingPosition = new DateTime(0L);
				}
			}
			return bResult;
		}

		public bool GetReadingContaining(DateTime dateTime, out double dReading)
		{
			dReading = 0d;
			// Asks each block in list order and returns on the first that holds the time; readings
			// are in stored units.
			foreach (object objBlock in m_arLoggedDataBlock)
			{
				if (((LoggedDataBlock)objBlock).GetReadingContaining(dateTime, out dReading))
				{
					return true;
				}
			}
			return false;
		}

		public double GetReading(ref DateTime dtReading)
		{
			return GetReading(ref dtReading, true, (DataUnitsEnum)DataUnits);
		}

		public double GetReading(ref DateTime dtReading, DataUnitsEnum eDataUnits)
		{
			return GetReading(ref dtReading, true, eDataUnits);
		}

		public double GetReading(ref DateTime dtReading, bool bSnapToNearestReading)
		{
			return GetReading(ref dtReading, bSnapToNearestReading, (DataUnitsEnum)DataUnits);
		}

		/// <summary>
		/// Reads by time and leaves the retrieval cursor as it is. The first block whose span,
		/// widened by the tolerance, holds the time is used; the index rounds to the nearest
		/// reading and is clamped to the block when snapping, and rounds down otherwise. e.g. 900
		/// s, block at 10:00, time 10:08: snapping gives (480 + 450) / 900 = 1, so 10:15; without
		/// it 480 / 900 = 0, so 10:00. dtReading moves to that reading's time; when none is found
		/// it is left as given and NO_VALUE is returned.
		/// </summary>
		public double GetReading(ref DateTime dtReading, bool bSnapToNearestReading, DataUnitsEnum eDataUnits)
		{
			double dReading = NO_VALUE;
			double dTolerance = bSnapToNearestReading ? DataInterval.TotalSeconds / 2d : 0d;
			foreach (LoggedDataBlock objBlock in m_arLoggedDataBlock)
			{
				if (dtReading >= objBlock.DataStart.AddSeconds(-dTolerance) && dtReading <= objBlock.DataFinish.AddSeconds(dTolerance))
				{
					TimeSpan tsOffset = dtReading - objBlock.DataStart;
					int iIndex = (int)((tsOffset.TotalSeconds + dTolerance) / DataInterval.TotalSeconds);
					if (bSnapToNearestReading)
					{
						if (iIndex < 0)
						{
							iIndex = 0;
						}
						else if (iIndex > objBlock.DataReadings.Count - 1)
						{
							iIndex = objBlock.DataReadings.Count - 1;
						}
					}
					if (iIndex < 0 || iIndex > objBlock.DataReadings.Count - 1)
					{
						break;
					}
					dtReading = objBlock.DataStart.AddSeconds(iIndex * DataInterval.TotalSeconds);
					dReading = (double)objBlock.DataReadings[iIndex];
					break;
				}
			}
			if (dReading != NO_VALUE)
			{
				dReading = DataUnitsType.ConvertUnits(dReading, (DataUnitsEnum)DataUnits, eDataUnits);
			}
			return dReading;
		}

		/// <summary>
		/// A start after one block's finish and at or before the next block's start is moved to
		/// that next start and true is returned; e.g. blocks ending 10:00 and starting 12:00 move
		/// 11:00 to 12:00. A start before the first block or after the last is left as it is.
		/// </summary>
		public bool CheckValidStartTime(ref DateTime a_objStartTime)
		{
			bool bChanged = false;
			int iLastBlock = m_arLoggedDataBlock.Count - 1;
			if (m_arLoggedDataBlock.Count > 1)
			{
				for (int i = iLastBlock; i > 0; i--)
				{
					if (a_objStartTime > m_arLoggedDataBlock[i - 1].DataFinish && a_objStartTime <= m_arLoggedDataBlock[i].DataStart)
					{
						a_objStartTime = m_arLoggedDataBlock[i].DataStart;
						bChanged = true;
						break;
					}
				}
			}
			return bChanged;
		}

		/// <summary>
		/// Reads the first Site and the first LoggingFunction element for the channel's settings,
		/// but every LoggedData element in the document. Blocks already held are not cleared, so
		/// the file's blocks are merged into them through AddLoggedDataBlock; the data labels are
		/// cleared and reloaded.
		/// </summary>
		public bool LoadXMLData(XmlDocument a_XMLDocument)
		{
			bool bResult = false;
			CultureInfo objCultureInfo = Thread.CurrentThread.CurrentCulture;
			Thread.CurrentThread.CurrentCulture = new CultureInfo(DEFAULT_CULTURE);
			try
			{
				m_arDataLabels.Clear();
				XmlNodeList objSiteNodes = a_XMLDocument.GetElementsByTagName("Site");
				if (objSiteNodes.Count == 0)
				{
					throw new LoggedDataException(resourceManager.GetString("srNoSitesFound"));
				}

				XmlNodeList objLabelNodes = a_XMLDocument.GetElementsByTagName("DataLabels");
				if (objLabelNodes.Count > 0 && objLabelNodes[0].ChildNodes.Count > 0)
				{
					foreach (XmlElement objLabel in objLabelNodes[0].ChildNodes)
					{
						if (objLabel.Attributes.Count > 0)
						{
							double dX = Convert.ToDouble(GetXMLAttributeValue(objLabel, "X", "no X co-ordinate"));
							double dY = Convert.ToDouble(GetXMLAttributeValue(objLabel, "Y", "no Y co-ordinate"));
							double dWidth = Convert.ToDouble(GetXMLAttributeValue(objLabel, "Width", "no width"));
							double dHeight = Convert.ToDouble(GetXMLAttributeValue(objLabel, "Height", "no height"));
							DateTime dtPoint = DateTime.Parse(GetXMLAttributeValue(objLabel, "DateTime", "no date time"));
							string strText = GetXMLAttributeValue(objLabel, "Text", "no text found");
							DataLabel.VersionEnum eVersion = (DataLabel.VersionEnum)Enum.Parse(typeof(DataLabel.VersionEnum), GetXMLAttributeValue(objLabel, "Version", "OriginalGraph"));
							m_arDataLabels.Add(new DataLabel(dX, dY, dWidth, dHeight, dtPoint, strText, eVersion));
						}
					}
				}

				SiteName = GetXMLAttributeValue(objSiteNodes[0], "ID", "No site ID found for site");
				XmlNodeList objFunctionNodes = a_XMLDocument.GetElementsByTagName("LoggingFunction");
				if (objFunctionNodes.Count == 0)
				{
					throw new LoggedDataException(string.Format("{0} {1}", SiteName, resourceManager.GetString("srNoLoggingFunctionsFound")));
				}

				XmlNode objFunctionNode = objFunctionNodes[0];
				// GetXMLAttributeValue returns the message text itself when an attribute is
				// missing, so a missing Name becomes the site name plus the srNoNameFound text,
				// and other missing values fail in the parse that follows.
				Name = GetXMLAttributeValue(objFunctionNode, "Name", SiteName + resourceManager.GetString("srNoNameFound"));
				Type = (LoggingFunctionType)LoggingFunctionType.Parse(GetXMLAttributeValue(objFunctionNode, "Type", string.Format("{0} {1} ({2})", SiteName, resourceManager.GetString("srNoTypeFound"), Name)));
				this.ReadingsType = (ReadingsType)DalleRex.CommonData.ReadingsType.Parse(GetXMLAttributeValue(objFunctionNode, "ReadingsType", string.Format("{0} {1} ({2})", SiteName, resourceManager.GetString("srNoReadingsTypeFound"), Name)));
				string strValue = GetXMLAttributeValue(objFunctionNode, "Interval", string.Format("{0} {1} ({2})", SiteName, resourceManager.GetString("srDataUnitsNotFound"), Name));
				try
				{
					DataInterval = TimeSpan.FromSeconds(Convert.ToDouble(strValue));
					// Intervals that round to zero microseconds are refused; this throw is caught
					// just below and rewrapped as srDataIntervalInvalid, like parse failures.
					if (Convert.ToInt64(DataInterval.TotalMilliseconds * 1000d) == 0L)
					{
						throw new LoggedDataException(string.Format("{0} {1} {2}", SiteName, resourceManager.GetString("srDataIntervalMustBeGreater"), Name));
					}
				}
				catch (Exception e)
				{
					throw new LoggedDataException(string.Format("{0} {1} {2}", SiteName, resourceManager.GetString("srDataIntervalInvalid"), Name), e);
				}
				DataUnits = (DataUnitsType)DataUnitsType.Parse(GetXMLAttributeValue(objFunctionNode, "Units", string.Format("{0} {1} {2}", SiteName, resourceManager.GetString("srDataUnitsNotFound"), Name)), (LoggingFunctionEnum)Type == LoggingFunctionEnum.pH);
				// Derived is true only when the attribute is present and reads TRUE in any case.
				IsDerived = (objFunctionNode as XmlElement).HasAttribute("Derived") && objFunctionNode.Attributes["Derived"].Value.ToUpper() == "TRUE";

				XmlNodeList objLoggedDataNodes = a_XMLDocument.GetElementsByTagName("LoggedData");
				if (objLoggedDataNodes.Count == 0)
				{
					throw new LDNoDataFoundException(SiteName, Name, ERROR_MESSAGE_FORMAT);
				}

				foreach (XmlNode objLoggedData in objLoggedDataNodes)
				{
					DateTime dtStart = new DateTime(0L);
					strValue = GetXMLAttributeValue(objLoggedData, "DTG", string.Format(SiteName + ": Start time not found for logged data specified ({0})", Name));
					try
					{
						// Parsed under en-GB, the culture GetXMLData writes DTG in, so day and
						// month keep their order.
						dtStart = DateTime.Parse(strValue);
					}
					catch (Exception e)
					{
						throw new LoggedDataException(string.Format("{0} {1} ({2})", SiteName, resourceManager.GetString("srInvalidStartTime"), Name), e);
					}

					try
					{
						ArrayList arReadings = new ArrayList();
						ArrayList arFilled = new ArrayList();
						foreach (XmlNode objReading in objLoggedData.ChildNodes)
						{
							// Every child of LoggedData must be an element, since the as cast
							// gives null for other nodes. Only readings with a filled attribute
							// add a flag, so flags line up with readings only when every reading
							// or none carries one.
							if ((objReading as XmlElement).HasAttribute("filled"))
							{
								arFilled.Add(objReading.Attributes["filled"].Value.ToUpper() == "TRUE");
							}
							// Unparsable text comes back as NaN and, like an infinity, is stored
							// as NO_VALUE.
							double dReading = EventConfig.ParseDouble(objReading.InnerText, double.NaN);
							if (double.IsInfinity(dReading) || double.IsNaN(dReading))
							{
								dReading = NO_VALUE;
							}
							arReadings.Add(dReading);
						}
						if (arReadings.Count == 0)
						{
							arReadings.Add(NO_VALUE);
						}
						bool[] bFilled = new bool[arFilled.Count];
						for (int i = 0; i < arFilled.Count; i++)
						{
							bFilled[i] = (bool)arFilled[i];
						}
						AddLoggedDataBlock(dtStart, arReadings, (DataUnitsEnum)DataUnits, bFilled);
					}
					catch (FormatException)
					{
						throw new LoggedDataException(string.Format("{0} {1} ({2})", SiteName, resourceManager.GetString("srInvalidDataFound"), Name));
					}
					// True once any LoggedData element has been processed; a document with none
					// throws earlier.
					bResult = true;
				}
			}
			finally
			{
				Thread.CurrentThread.CurrentCulture = objCultureInfo;
			}
			return bResult;
		}

		/// <summary>
		/// Writes the channel as a PWLDML root holding Site, then LoggingFunction, one LoggedData
		/// with DTG per block and one d element per reading, and DataLabels under Site when labels
		/// exist. Numbers and dates are written under en-GB to match LoadXMLData.
		/// </summary>
		public XmlDocument GetXMLData()
		{
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
			XmlDocument objXMLDocument = new XmlDocument();
			CultureInfo objCultureInfo = Thread.CurrentThread.CurrentCulture;
			Thread.CurrentThread.CurrentCulture = new CultureInfo(DEFAULT_CULTURE);
			try
			{
				XmlElement objRoot = objXMLDocument.DocumentElement;
				if (objRoot == null)
				{
					objRoot = objXMLDocument.AppendChild(objXMLDocument.CreateElement(XML_HEADER)) as XmlElement;
				}
				objRoot.SetAttribute("xmlns", string.Format("{0}/{1:F2}", XML_NAMESPACE_PREFIX, XML_VERSION));

				XmlElement objSite = objXMLDocument.CreateElement("Site");
				objSite.SetAttribute("ID", SiteName);
				objRoot.AppendChild(objSite);

				XmlElement objFunction = objXMLDocument.CreateElement("LoggingFunction");
				objFunction.SetAttribute("Name", Name);
				objFunction.SetAttribute("Type", Type.ToString(true));
				objFunction.SetAttribute("ReadingsType", this.ReadingsType.ToString(true));
				objFunction.SetAttribute("Interval", DataInterval.TotalSeconds.ToString());
				objFunction.SetAttribute("Units", DataUnits.ToString(true, true));
				if (IsDerived)
				{
					objFunction.SetAttribute("Derived", "true");
				}
				objSite.AppendChild(objFunction);

				foreach (LoggedDataBlock objBlock in m_arLoggedDataBlock)
				{
					XmlElement objLoggedData = objXMLDocument.CreateElement("LoggedData");
					objLoggedData.SetAttribute("DTG", objBlock.DataStart.ToShortDateString() + " " + objBlock.DataStart.ToString("T"));
					objFunction.AppendChild(objLoggedData);
					int iIndex = 0;
					foreach (double dReading in objBlock.DataReadings)
					{
						XmlElement objReading = objXMLDocument.CreateElement("d");
						if (objBlock.m_bFilled.Length != 0 && iIndex < objBlock.m_bFilled.Length)
						{
							// A filled attribute is written only where the block has a flag for
							// that reading.
							objReading.SetAttribute("filled", objBlock.m_bFilled[iIndex] ? "True" : "False");
						}
						objReading.InnerText = dReading.ToString();
						objLoggedData.AppendChild(objReading);
						iIndex++;
					}
				}

				XmlElement objLabels = objXMLDocument.CreateElement("DataLabels");
				if (m_arDataLabels.Count > 0)
				{
					objSite.AppendChild(objLabels);
					foreach (DataLabel objDataLabel in m_arDataLabels)
					{
						XmlElement objLabel = objXMLDocument.CreateElement("DataLabel");
						objLabel.SetAttribute("X", objDataLabel.LabelRectangle.X.ToString());
						objLabel.SetAttribute("Y", objDataLabel.LabelRectangle.Y.ToString());
						objLabel.SetAttribute("Width", objDataLabel.LabelRectangle.Width.ToString());
						objLabel.SetAttribute("Height", objDataLabel.LabelRectangle.Height.ToString());
						objLabel.SetAttribute("Version", objDataLabel.Version.ToString());
						objLabel.SetAttribute("DateTime", objDataLabel.LabelDateTime.ToString());
						objLabel.SetAttribute("Text", objDataLabel.Text);
						objLabels.AppendChild(objLabel);
					}
				}
			}
			catch
			{
			}
			finally
			{
				// Any exception is caught above, so the caller gets the document as far as it was
				// built, and the culture and the wait cursor are put back here in every case.
				Thread.CurrentThread.CurrentCulture = objCultureInfo;
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
			}
			return objXMLDocument;
		}

		public string SplitName()
		{
			return SplitName(false);
		}

		/// <summary>
		/// Takes the first space-separated word for derived data and the last word otherwise; "1"
		/// and "2" become "D1a" and "D2a" on flow channels and "A1" and "A2" on others, e.g. "North
		/// Flow 1" on a flow channel gives "D1a", or "North" when derived.
		/// </summary>
		public string SplitName(bool a_blnDerivedData)
		{
			string strName = Name;
			string[] arParts = strName.Split(new char[]{' '}, 100);
			if (arParts.Length == 1)
			{
				// The current channel ids, then the old-style ones after them.
				string[] arChannelIds = new string[ChannelConfig.CHANNEL_IDS.Length + ChannelConfig.OLD_CHANNEL_IDS.Length];
				Array.Copy(ChannelConfig.CHANNEL_IDS, 0, arChannelIds, 0, ChannelConfig.CHANNEL_IDS.Length);
				Array.Copy(ChannelConfig.OLD_CHANNEL_IDS, 0, arChannelIds, ChannelConfig.CHANNEL_IDS.Length, ChannelConfig.OLD_CHANNEL_IDS.Length);
				string strFound = "";
				foreach (string strChannelId in arChannelIds)
				{
					if (arParts[0].IndexOf(strChannelId, 0, arParts[0].Length) >= 0)
					{
						strFound = strChannelId;
						break;
					}
				}
				arParts[0] = strFound;
			}
			bool bIsFlow = IsFlow();
			if (a_blnDerivedData)
			{
				strName = arParts[0];
			}
			else
			{
				strName = arParts[arParts.Length - 1];
			}
			if (strName == "1" || strName == "2")
			{
				if (bIsFlow)
				{
					strName = "D" + strName + "a";
				}
				else
				{
					strName = "A" + strName;
				}
			}
			return strName;
		}
		#endregion

		#region Private methods
		/// <summary>
		/// One full pass ignores NO_VALUE readings; with no valid readings the average and total
		/// are NO_VALUE.
		/// </summary>
		private void UpdateStatistics()
		{
			if (m_bRecalculateStatistics)
			{
				double dReading;
				DateTime dtReading;
				int iCount = 0;
				m_dRangeTotal = 0d;
				m_dRangeMin = m_dRangeMax = NO_VALUE;
				// Runs with snapping on, which resets the retrieval cursor and leaves
				// m_bSnapToNearestRetrivalDataReading on for later calls that do not pass a flag.
				if (GetFirstReading(out dReading, out dtReading, true))
				{
					do
					{
						if (!IsNoValueReading(dReading))
						{
							// The first real reading replaces the NO_VALUE starting values of min
							// and max.
							if (dReading < m_dRangeMin || IsNoValueReading(m_dRangeMin))
							{
								m_dRangeMin = dReading;
							}
							if (dReading > m_dRangeMax || IsNoValueReading(m_dRangeMax))
							{
								m_dRangeMax = dReading;
							}
							m_dRangeTotal += dReading;
							iCount++;
						}
					} while (GetNextReading(out dReading, out dtReading));
				}
				if (iCount == 0)
				{
					m_dRangeAverage = NO_VALUE;
					m_dRangeTotal = NO_VALUE;
				}
				else
				{
					m_dRangeAverage = m_dRangeTotal / iCount;
				}
				m_bRecalculateStatistics = false;
			}
		}

		private bool GetNextDataReading(ref double dReading, ref DateTime dtReading, out bool bFilled)
		{
			bFilled = false;
			// Reads the reading at the cursor and advances; after a block's last reading both
			// indexes go back to -1, so the next read searches for its block. Its time is the
			// block start plus index times the interval.
			bool bResult = m_iDataReadingRetrievalIndex >= 0;
			if (bResult)
			{
				LoggedDataBlock objBlock = m_arLoggedDataBlock[m_iLoggedDataRetrievalIndex];
				dReading = objBlock[m_iDataReadingRetrievalIndex];
				bFilled = objBlock.m_bFilled.Length != 0 && objBlock.m_bFilled[m_iDataReadingRetrievalIndex];
				dtReading = objBlock.DataStart.AddSeconds(m_iDataReadingRetrievalIndex * DataInterval.TotalSeconds);
				m_iDataReadingRetrievalIndex++;
				if (m_iDataReadingRetrievalIndex >= objBlock.DataReadings.Count)
				{
					m_iLoggedDataRetrievalIndex = -1;
					m_iDataReadingRetrievalIndex = -1;
				}
			}
			return bResult;
		}

		private bool GetNextDataReading(ref double dReading, ref DateTime dtReading)
		{
			bool bFilled;
			return GetNextDataReading(ref dReading, ref dtReading, out bFilled);
		}

		private string GetXMLAttributeValue(XmlNode objXMLNode, string strItem, string strError)
		{
			string strValue;
			try
			{
				// Returns the attribute text, or strError itself as the value when the attribute
				// is missing; only a node with no attributes collection makes it throw, as a
				// LoggedDataException carrying strError.
				if (objXMLNode.Attributes[strItem] != null)
				{
					strValue = objXMLNode.Attributes[strItem].Value;
				}
				else
				{
					return strError;
				}
			}
			catch (NullReferenceException)
			{
				throw new LoggedDataException(strError);
			}
			return strValue;
		}

		private bool BlockOverlaps(LoggedDataBlock objNewLoggedDataBlock, out int iFirstBlock, out int iLastBlock)
		{
			iFirstBlock = -1;
			iLastBlock = -1;
			// A new block covering the whole span overlaps every block, so all are taken without
			// calling Intersect; otherwise each block's Intersect test finds the first and last
			// overlapped index.
			if (m_arLoggedDataBlock.Count > 0 && objNewLoggedDataBlock.DataStart <= DataStart && objNewLoggedDataBlock.DataFinish >= DataFinish)
			{
				iFirstBlock = 0;
				iLastBlock = m_arLoggedDataBlock.Count - 1;
			}
			else
			{
				for (int i = 0; i < m_arLoggedDataBlock.Count; i++)
				{
					if (m_arLoggedDataBlock[i].Intersect(objNewLoggedDataBlock))
					{
						if (iFirstBlock == -1)
						{
							iFirstBlock = i;
						}
						iLastBlock = i;
					}
				}
			}
			return iFirstBlock >= 0 || iLastBlock >= 0;
		}
		#endregion

		#region Nested types
		public class DataIntervalUnitType
		{
			/// <summary>
			/// Seconds per unit, paired with the resource id of the unit's name.
			/// </summary>
			public readonly double Multiplier;
			public readonly string ResourceID = "";

			public DataIntervalUnitType(string strResourceID, double dMultiplier)
			{
				ResourceID = strResourceID;
				Multiplier = dMultiplier;
			}
		}

		public class DataLabel
		{
			private SerialRect m_rcLabel;
			private DateTime m_dtPoint;
			private string m_strText;
			/// <summary>
			/// Constructors that take no version leave it as OriginalGraph, the enum's zero value.
			/// </summary>
			public VersionEnum Version;

			public SerialRect LabelRectangle
			{
				get {return m_rcLabel;}
				set {m_rcLabel = value;}
			}

			public DateTime LabelDateTime
			{
				get {return m_dtPoint;}
			}

			public string Text
			{
				get {return m_strText;}
				set {m_strText = value;}
			}

			public DataLabel(SerialRect a_rcLabel, DateTime a_dtPoint, string a_strText)
			{
				m_rcLabel = a_rcLabel;
				m_dtPoint = a_dtPoint;
				m_strText = a_strText;
			}

			public DataLabel(double X, double Y, double Width, double Height, DateTime a_dtPoint, string a_strText)
			{
				m_rcLabel = new SerialRect(X, Y, Width, Height);
				m_dtPoint = a_dtPoint;
				m_strText = a_strText;
			}

			public DataLabel(double X, double Y, double Width, double Height, DateTime a_dtPoint, string a_strText, VersionEnum a_Version) : this(X, Y, Width, Height, a_dtPoint, a_strText)
			{
				Version = a_Version;
			}

			public class SerialRect
			{
				public double X;
				public double Y;
				public double Width;
				public double Height;

				public SerialRect(double a_X, double a_Y, double a_Width, double a_Height)
				{
					X = a_X;
					Y = a_Y;
					Width = a_Width;
					Height = a_Height;
				}
			}

			public enum VersionEnum
			{
				OriginalGraph = 0,
				Graph2 = 1,
				Unknown = 2,
			}
		}
		#endregion
	}
}
