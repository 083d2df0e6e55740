/*
 * Describes one block of event data read from a file: its file-name information, type, channel,
 * sampling points, offsets, units, settings and extra parameters. Two FileNameInformation objects
 * are kept; the lower one falls back to the main one when unset, and SiteId and ChannelSiteId
 * choose between them. Processed stores the raw status text and derives the IsProcessed flag from
 * it each time it is set.
 */
using System;
using System.Collections.Specialized;
using System.Resources;
using CommonLib;

namespace DalleRex.CommonData
{
	/// <summary>
	/// Event Data member containing an event type, dates and files
	/// </summary>
	public partial class EventDataBlock
	{
		#region Accessors
		public FileNameInformation objFileLowerNameInformation
		{
            set { m_objFileLowerNameInformation = value; }
            get
            {
                // With no lower name information set, this returns the main FileNameInformation,
                // which may itself be null.
                if (m_objFileLowerNameInformation == null)
                {
                    return FileNameInformation;
                }
                else
                {
                    return m_objFileLowerNameInformation;
                }
            }
		}
	
		public FileNameInformation	FileNameInformation
		{
			set {m_objFileNameInformation = value;}
			get {return m_objFileNameInformation;}
		}
		public string	Processed
		{
			set 
			{
				// Null becomes "". "NO", "NULL" and "" mean not processed; any other value means
				// processed.
				m_sProcessed = value == null ? "":value;
				m_bProcessed = !(m_sProcessed == "NO" || m_sProcessed == "NULL" || m_sProcessed == "");
			}
			get {return m_sProcessed;}
		}

		public Boolean IsProcessed
		{
			get 
			{
				return m_bProcessed;
			}
		}

		public string SiteId
		{
			get
			{
				// Uses the main information unless it is null, then the lower one; if both are
				// null this throws. A null first numeric site id gives the text "NULL".
				FileNameInformation objFni = FileNameInformation==null?objFileLowerNameInformation:FileNameInformation;
				// array accessed by index for VAMP support
				return objFni.numeric_SiteId[0]==null?"NULL":(string)objFni.numeric_SiteId[0];
			}
		}

		public string ChannelSiteId
		{
			get
			{
				// Returns a Site text only when it is non-empty, begins with a letter and
				// objFileNameInformation has "NULL" as its first numeric site id, trying
				// objFileNameInformation and then objFileLowerNameInformation, both tested against
				// objFileNameInformation's numeric id; e.g. Site "AB12" with numeric id "NULL"
				// gives "AB12", while "12AB" falls through to "NULL".
				if ((string)objFileNameInformation.Site != ""
					&& (string)objFileNameInformation.numeric_SiteId[0] == "NULL"
					&& Char.IsLetter(((string)objFileNameInformation.Site)[0]))
				{
					return (string)objFileNameInformation.Site;
				}
				else
				{
					if ((string)objFileLowerNameInformation.Site != "" 
						&& (string)objFileNameInformation.numeric_SiteId[0] == "NULL" 
						&& Char.IsLetter(((string)objFileLowerNameInformation.Site)[0]))
					{
						return (string)objFileLowerNameInformation.Site;
					}
					else
					{
						return "NULL";
					}
				}
			}
		}

		public int  Channel
		{
			set {mtaChannel = value;}
			get {return mtaChannel;}
		}

		public string Endwith
		{
			set {msEndWith = value;}
			get {return msEndWith;}
		}

		public int StartSamplingPoint
		{
			get {return m_StartSamplingPoint;}
			set {m_StartSamplingPoint = value;}
		}

		public int EndSamplingPoint
		{
			get {return m_EndSamplingPoint;}
			set {m_EndSamplingPoint = value;}
		}

		public long OffsetToFirstReading
		{
			get {return m_theOffsetToStart;}
			set {m_theOffsetToStart = value;}
		}

		public EventDataBlockTypes Type
		{
			set{mbtType = value;}
			get{return mbtType;}
		}
        public string Name
        {
            set { m_Name = value; }
            get
            {
                return m_Name;
            }
        }

        /// <summary>
        /// Looks for a key equal to the type's enum name, compared exactly and case-sensitively,
        /// and returns its value, which NameValueCollection joins with commas when the key holds
        /// several; with no match, an empty collection included, the enum name itself is returned.
        /// </summary>
        public string TypeAsCurrentCulture(NameValueCollection nvc)
        {
            foreach (string sKey in nvc.Keys)
            {
                if (mbtType.ToString() == sKey)
                {
                    return nvc[sKey];

                }
            }
            return mbtType.ToString();
        }

		public string Settings
		{
			get {return msSettings;}
			// Null is stored as an empty string, so Settings never reads back null.
			set {msSettings = value == null ? "":value;}
		}

		public string Units
		{
			set {msUnits = value;}
			get {return msUnits;}
		}

		public double Precision
		{
			set {mdPrecision = value;}
			get {return mdPrecision;}
		}

		public double Accuracy
		{
			get {return mdAccuracy;}
			set {mdAccuracy = value;}
		}

		public string Uncertainty
		{
			set {msUncertainty = value;}
			get {return msUncertainty;}
		}

		public ExtraParameterCollection ExtraParameters
		{
			set {m_ExtraParms = value;}
			get {return m_ExtraParms;}
		}

		public System.DateTime DateTime
		{
			// Only read here; the field is fixed at tick 0 and this part has no setter for it.
			get {return m_DateTime;}
		}
		
		public long OffsetToLastReading
		{
			set {m_dlOffsetToLastReading = value;}
			get {return m_dlOffsetToLastReading;}
		}
		
		public long SamplingInterval
		{
			get {return m_SamplingInterval;}
			set {m_SamplingInterval = value;}
		}
		#endregion

		#region Privates

		private FileNameInformation m_objFileLowerNameInformation;
        private string m_Name = "";
		private string m_sProcessed = "";
		private bool m_bProcessed = false;
		private FileNameInformation m_objFileNameInformation;
		private int mtaChannel;
		private string msEndWith = "";
		/// <summary>
		/// -1 marks an unset sampling point, as it does for m_SamplingInterval below.
		/// </summary>
		private int m_StartSamplingPoint = -1;
		private int m_EndSamplingPoint = -1;
		private long m_theOffsetToStart = 0;
		private EventDataBlockTypes mbtType = EventDataBlockTypes.Generic;
		private string msSettings = "";
		private string msUnits = "";
		private double mdPrecision = 0;
		private double mdAccuracy = 0;
		private string msUncertainty = "";
		private ExtraParameterCollection m_ExtraParms = new ExtraParameterCollection();
		private System.DateTime m_DateTime = new System.DateTime(0);
		private long m_dlOffsetToLastReading = 0;
		private long m_SamplingInterval = -1;
		#endregion
	}
}
