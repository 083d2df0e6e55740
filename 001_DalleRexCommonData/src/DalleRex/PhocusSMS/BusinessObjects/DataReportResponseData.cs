/*
 * A saveable data report for one site, serialized with XmlSerializer. It holds the logger phone
 * number, report time, battery and signal details, and an array of per-reading results. Update
 * merges a newer report into this one, keeping at most one result per calendar day, sorted by
 * reading date. GetCNVComment and SetCNVComment read and write each day's free-text comment.
 * Several members read Site.DataReportResults, which the parameterless constructor leaves null
 * until it is deserialized or assigned.
 */
namespace DalleRex.PhocusSMS.BusinessObjects
{
    using System;
    using System.Collections;
    using System.Xml.Serialization;
    using DalleRex.CommonData;


    /// <summary>
    /// Summary description for DataReportResponseData.
    /// </summary>
    [Serializable]
    public class DataReportResponseData : MultiTransducerResponseData, ISaveableData
    {
		#region Data Fields
        /// <summary>
        /// A description to expalin what this data is. It is reccomended that the user is prompted for a description when the data is saved.
        /// </summary>
		private String m_Description = "Data Report";
	
        /// <summary>
        /// The version of the file so that future changes can be applied if necessary, when THIS class changes the version should be updated.
        /// It should initialised to the prevailing version of PhocusSMS and incremented whenever PhocusSMS changes the way it interacts with this data.
        /// </summary>
		[XmlAttribute] public int FileVersion = 2;
		#endregion Data Fields

		#region Properties
        /// <summary>
        /// When FileVersion is 1, the text is built from the report date formatted dd-MM-yy and
        /// anything set is ignored. For later versions the stored description is returned.
        /// </summary>
        public string FullDescription
        {
            // If its the first version then we know what the description can be made up of
            get { if(FileVersion == 1) return "Data Report " + Site.ReportDateTime.ToString("dd-MM-yy"); return m_Description; }
            set { m_Description = value; }
        }
		#endregion Properties



        #region Saveable Data requirements
        /// <summary>
        /// Site which this data is the logged data for is uniquely identified by the SiteID
        /// </summary>
        [XmlAttribute]
        public string SiteName
        {
            // Forwards to Site.ID, so the site name is serialized both here and on the
            // SiteWrapper.
            get { return m_objSite.ID; }
            set { m_objSite.ID = value; }
        }

        public Type Type
        {
            get { return this.GetType(); }
        }
        #endregion Saveable Data requirements


        public SiteWrapper Site
        {
            get{return m_objSite;}
            set{m_objSite = value;}
        }

        /// <summary>
        /// Returns the earliest ReadingDate by scanning the array, so the order of the results
        /// doesn't matter. An empty array gives zero ticks. A null array throws.
        /// </summary>
        public System.DateTime StartDate
        {
            get
            {
                if(Site.DataReportResults.Length == 0)
                    return new DateTime(0);
                DateTime date = Site.DataReportResults[0].ReadingDate;
                foreach(SiteWrapper.DataReportResult drResult in Site.DataReportResults)
                    if(drResult.ReadingDate < date)
                        date = drResult.ReadingDate;
                return date;
            }
        }


        /// <summary>
        /// Groups the site name, report details and result array, and is serialized as one element
        /// of the report.
        /// </summary>
        public class SiteWrapper
        {
            public class DataReportResult : IComparable
            {
                [XmlAttribute]
                public DateTime ReadingDate;
                [XmlAttribute]
                public byte CNV;
                [XmlAttribute]
                public byte LCF;
                [XmlAttribute]
                public bool Alarmed;

                /// <summary>
                /// -1 means unset. The setters below accept only the first value other than -1:
                /// after PK is set to 5, setting it to 7 leaves 5. Setting it to -1 keeps it open.
                /// </summary>
                private int m_PK = -1;
                private int m_CP = -1;
                private int m_MX = -1;
                [XmlAttribute]
                public int PK 
                { 
                    get{ return m_PK;} 
                    set{ if( m_PK == -1) m_PK = value;}
                }
                [XmlAttribute]
                public int CP 
                { 
                    get{ return m_CP;} 
                    set{ if( m_CP == -1) m_CP = value;}
                }
                [XmlAttribute]
                public int MX 
                { 
                    get{ return m_MX;} 
                    set{ if( m_MX == -1) m_MX = value;}
                }

                [XmlAttribute]
                public String Comment = "";

                public DataReportResult() { }

                public DataReportResult(DateTime dtReadingDate, byte bytCNV, byte bytLCF, bool bAlarmed)
                {
                    this.ReadingDate = dtReadingDate;
                    this.CNV = bytCNV;
                    this.LCF = bytLCF;
                    this.Alarmed = bAlarmed;
                }


                /// <summary>
                /// Compare two DataReportResults by reading date
                /// </summary>
                /// <param name="x"></param>
                /// <param name="y"></param>
                /// <returns></returns>
                public int Compare(object x, object y)
                {
                    return (x as DataReportResult).ReadingDate.CompareTo((y as DataReportResult).ReadingDate);
                }

                /// <summary>
                /// Compare to passed in DataReportResult
                /// </summary>
                /// <param name="objCompare"></param>
                /// <returns></returns>
                public int CompareTo(object objCompare)
                {
                    return this.ReadingDate.CompareTo((objCompare as DataReportResult).ReadingDate);
                }

            }


            #region Data Fields
            [NonSerialized]
            private String m_strSiteName = "";
            #endregion Data Fields


            #region Properties
            /// <summary>
            /// XmlSerializer writes the site name through this public property.
            /// </summary>
            [XmlAttribute]
            public String ID
            {
                get{ return m_strSiteName;}
                set{ m_strSiteName = value;}
            }
            #endregion Properties



            /// <summary>
            /// This version is required by the Serialization process.
            /// </summary>
            public SiteWrapper()
            {
            }

            /// <summary>
            /// This version is generally used for creation of a new object
            /// </summary>
            /// <param name="a_strSiteName"></param>
            public SiteWrapper(string a_strSiteName, string  strLoggerTelephoneNumber, DataReportResult[] objDataReportResults, DateTime dtReportDateTime, string strBatteryVoltage, bool bBatteryAlarmed, int iSignalStrength)
            {
                this.m_strSiteName = a_strSiteName;
                LoggerTelephoneNumber = strLoggerTelephoneNumber;
                DataReportResults = objDataReportResults;
                ReportDateTime = dtReportDateTime;
                BatteryVoltage = strBatteryVoltage;
                BatteryAlarmed = bBatteryAlarmed;
                SignalStrength = iSignalStrength;
            }


            #region Methods
            #endregion Methods

            [XmlAttribute] public string LoggerTelephoneNumber = "";
            [XmlAttribute] public DateTime ReportDateTime;
            [XmlAttribute] public string BatteryVoltage = "";
            [XmlAttribute] public bool BatteryAlarmed = false;
            [XmlAttribute] public int SignalStrength;
            /// <summary>
            /// Null after the parameterless constructor unless deserialized or assigned. StartDate,
            /// Update and the comment methods all need it set.
            /// </summary>
            [XmlElement] public DataReportResult[] DataReportResults;

        }



        #region Members
        private SiteWrapper m_objSite;
        

        #endregion Members


        #region Constructors
        /// <summary>
        /// Leaves Site.DataReportResults null, as a blank object for deserialization.
        /// </summary>
        public DataReportResponseData()
        {
            m_objSite = new SiteWrapper();
        }

        public DataReportResponseData(String a_strSiteName, string strLoggerTelephoneNumber, SiteWrapper.DataReportResult[] objDataReportResults, DateTime dtReportDateTime, string strBatteryVoltage, bool bBatteryAlarmed, int iSignalStrength)
        {
            m_objSite = new SiteWrapper(a_strSiteName, strLoggerTelephoneNumber, objDataReportResults, dtReportDateTime, strBatteryVoltage, bBatteryAlarmed, iSignalStrength);
        }
        #endregion Constructors

        #region Destructors
        #endregion Destructors

		#region Private Methods
		#endregion Private Methods

		#region Protected Methods
		#endregion Protected Methods

		#region	Public Methods
        #region ISaveableData Members

        /// <summary>
        /// Merges by calendar day. An update result whose day is already present, whether from this
        /// report or from an earlier update result, is dropped, so existing entries and their
        /// comments win. For example, existing days 1 and 2 and update days 2 and 3 give days 1, 2
        /// (the existing one) and 3.
        /// </summary>
        public void Update(DataReportResponseData drUpdate)
        {
            ArrayList arrFullDataReport = new ArrayList();
            foreach(SiteWrapper.DataReportResult drResult in Site.DataReportResults)
                arrFullDataReport.Add(drResult);
            bool bAdd = true;
            foreach(SiteWrapper.DataReportResult drUpdateResult in drUpdate.Site.DataReportResults)
            {
                foreach(SiteWrapper.DataReportResult drFullResult in arrFullDataReport)
                {
                    if(drFullResult.ReadingDate.Date == drUpdateResult.ReadingDate.Date)
                    {
                        bAdd = false;
                        break;
                    }
                }
                if(bAdd)
                    arrFullDataReport.Add(drUpdateResult);
                bAdd = true;
            }
            // Sorts by ReadingDate through DataReportResult.CompareTo.
            arrFullDataReport.Sort();
            // Replaces the array with a new one holding the merged, sorted results.
            Site.DataReportResults = new SiteWrapper.DataReportResult[arrFullDataReport.Count];
            int i = 0;
            foreach(SiteWrapper.DataReportResult drResult in arrFullDataReport)
            {
                Site.DataReportResults[i] = drResult;
                ++i;
            }

            // Update the other stuff
            Site.ReportDateTime = drUpdate.Site.ReportDateTime;
            Site.BatteryVoltage = drUpdate.Site.BatteryVoltage;
            Site.BatteryAlarmed = drUpdate.Site.BatteryAlarmed;
            Site.SignalStrength = drUpdate.Site.SignalStrength;
        }

        /// <summary>
        /// Returns the comment of the first result on the same calendar day, or "" when no result
        /// falls on that day.
        /// </summary>
        public String GetCNVComment(DateTime date)
        {
            foreach(DataReportResponseData.SiteWrapper.DataReportResult drResult in this.Site.DataReportResults)
            {
                if(drResult.ReadingDate.Date == date.Date)
                    return drResult.Comment;
            }
            return "";
        }

        /// <summary>
        /// Sets the comment on every result that falls on that day. If none does, nothing changes.
        /// </summary>
        public void SetCNVComment(DateTime date, string comment)
        {
            foreach(DataReportResponseData.SiteWrapper.DataReportResult drResult in this.Site.DataReportResults)
            {
                if(drResult.ReadingDate.Date == date.Date)
                    drResult.Comment = comment;
            }
        }
        #endregion
        #endregion Public Methods

	}

}
