/*
 * Keeps a monthly log of modem activity entries, each with a date, site, phone number, type and
 * description, in an XML config file and mirrors them in an in-memory list. The single instance is
 * built on first access to Instance, and its constructor loads any entries already in that month's
 * file. SaveLog appends an entry to the XML section and to the list, then raises LogAdded.
 * DeleteLog empties both. Appends and clears lock the same config element, so a clear and an
 * append never interleave.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using System.Reflection;
using Valmebex.Utilities;
using DalleRex.CommonLib;

namespace DalleRex.CommonData
{
	/// <summary>
	/// Summary description for ActivityFile.
	/// </summary>
	public class ActivityFile : Valmebex.Utilities.ConfigFile
	{
        /// <summary>
        /// Raised once for each entry SaveLog records. It runs after the entry is in both the XML
        /// and ModemLogs, and while the config element lock is still held.
        /// </summary>
        public delegate void LogAddedHandler(object sender, ModemActivityLog log);
        public event LogAddedHandler LogAdded;

        #region Private Members
        /// <summary>
        /// Provides the date format used both to write and to parse the Date attribute, so that
        /// saved entries read back on the next load.
        /// </summary>
        private DalleRex.CommonLib.LanguageConversion lcConversion = new LanguageConversion();

        /// <summary>
        /// The only instance. It is created lazily by Instance because the constructor is private.
        /// </summary>
        private static ActivityFile m_Instance;
        /// <summary>
        /// The in-memory copy of every entry loaded or saved this session. It is cleared only by
        /// DeleteLog.
        /// </summary>
        private List<ModemActivityLog> Logs = new List<ModemActivityLog>();
        #endregion Private Members

        #region Properties
        /// <summary>
        /// Returns the live list itself, not a copy, so callers see later additions and clears.
        /// </summary>
        public List<ModemActivityLog> ModemLogs { get { return Logs; } }
        public static ActivityFile Instance { get { if (m_Instance == null) m_Instance = new ActivityFile(); return m_Instance; } }
        #endregion Properties

        #region Const
        /// <summary>
        /// Appended to the month and year formatted as "MMyyyy" (two month digits, then four year
        /// digits). Each calendar month therefore writes to a file of its own, chosen when the
        /// instance is first created.
        /// </summary>
        private const String strEXTENSION = ".modem.log.xml";
        private const String strSECTION = "Activity";

        private const String strLog = "Log";
		#endregion Const

        #region Public Methods

		/// <summary>
		/// The file name depends on the month at the time of first access. If the process runs into
		/// a new month, it keeps using the old month's file.
		/// </summary>
		private ActivityFile(): base(string.Concat(DateTime.Now.ToString("MMyyyy"), strEXTENSION), ActivityFile.strSECTION, System.Reflection.Assembly.GetCallingAssembly().FullName)
        {
            this.LoadLog();
        }

        /// <summary>
        /// Read the instance from the file.
        /// </summary>
        private void LoadLog()
        {
            lock (this)
            {
                // A file without an Activity section leaves Logs empty rather than failing.
                if (this.SectionExists(ActivityFile.strSECTION))
                {
                    XmlElement xmlRootElement = this.GetXMLElement(ActivityFile.strSECTION);

                    if (xmlRootElement.HasChildNodes)
                    {
                        // Collects every Log element under the section, matched by tag name. Each
                        // one must carry Date, Site and Phone attributes and an Information child.
                        XmlNodeList logNodes = xmlRootElement.GetElementsByTagName(ActivityFile.strLog);
                        foreach (XmlElement e in logNodes)
                        {
                            // Parses with the same format SaveLog uses to write, so a date written
                            // by this class reads back to the same value.
                            DateTime when = DateTime.Parse(e.GetAttribute("Date"), this.lcConversion.DateTimeFormat);
                            String site = e.GetAttribute("Site");
                            String number = e.GetAttribute("Phone");
                            // Only the first Information child is used. A Log element without one
                            // throws here and stops the load.
                            XmlElement report = (XmlElement)e.GetElementsByTagName("Information")[0];
                            // The Type attribute holds the enum member name written by ToString in
                            // SaveLog. A name that isn't a member of enActivityMessage makes
                            // Enum.Parse throw.
                            enActivityMessage type = (enActivityMessage)Enum.Parse(typeof(enActivityMessage), report.GetAttribute("Type"));
                            String description = report.InnerText;

                            ModemActivityLog log = new ModemActivityLog(when, site, number, description, type);

                            this.Logs.Add(log);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Records an entry with the Normal activity type.
        /// </summary>
        public void SaveLog(String a_strSiteName, String a_strPhoneNumber, String a_strDescription)
        {
            SaveLog(a_strSiteName, a_strPhoneNumber, a_strDescription, enActivityMessage.Normal);
        }
        /// <summary>
        /// Records an entry with an empty description.
        /// </summary>
        public void SaveLog(String a_strSiteName, String a_strPhoneNumber, enActivityMessage a_enActivity)
        {
            SaveLog(a_strSiteName, a_strPhoneNumber, "", a_enActivity);
        }

		/// <summary>
		/// This function will save an activity log to the xml file.
		/// </summary>
		/// <param name="a_strSiteName"></param>
		/// <param name="a_strDescription"></param>
		public void SaveLog(String a_strSiteName, String a_strPhoneNumber, String a_strDescription, enActivityMessage a_enActivityMessage)
		{
            // Any failure while building or storing the entry is passed to ApplicationLog and not
            // rethrown, so callers get no sign that the entry was lost.
            try
            {
                lock (this.m_objConfigXmlElement)
                {
                    // Creates the Activity section on the first save into a new monthly file.
                    if (!this.SectionExists(ActivityFile.strSECTION))
                        this.m_objConfigXmlElement.AppendChild(this.CreateElement(ActivityFile.strSECTION));

                    XmlElement xmlRootElement = this.GetXMLElement(ActivityFile.strSECTION);
                    XmlElement xmlLog = xmlRootElement.AppendChild(this.CreateElement(ActivityFile.strLog)) as XmlElement;
                    XmlAttribute xmlAttribute = this.CreateAttribute("Date");
                    // One timestamp is taken here and used for both the XML attribute and the
                    // in-memory entry, so the two agree.
                    DateTime date = DateTime.Now;
                    xmlAttribute.Value = date.ToString(this.lcConversion.DateTimeFormat);
                    xmlLog.Attributes.Append(xmlAttribute);
                    xmlAttribute = this.CreateAttribute("Site");
                    xmlAttribute.Value = a_strSiteName;
                    xmlLog.Attributes.Append(xmlAttribute);
                    xmlAttribute = this.CreateAttribute("Phone");
                    xmlAttribute.Value = a_strPhoneNumber;
                    xmlLog.Attributes.Append(xmlAttribute);

                    XmlElement xmlReport = xmlLog.AppendChild(this.CreateElement("Information")) as XmlElement;
                    xmlAttribute = this.CreateAttribute("Type");
                    xmlAttribute.Value = a_enActivityMessage.ToString();
                    xmlReport.Attributes.Append(xmlAttribute);
                    xmlReport.InnerText = a_strDescription;

                    // Writes the updated section back through the base ConfigFile.
                    this.SetXMLElement(xmlRootElement);

                    ModemActivityLog log = new ModemActivityLog(date, a_strSiteName, a_strPhoneNumber, a_strDescription, a_enActivityMessage);
                    this.Logs.Add(log);
                    // The event is raised last, so handlers that read ModemLogs already see the
                    // new entry.
                    if (this.LogAdded != null)
                        this.LogAdded(this, log);
                }
            }
            catch (Exception e)
            {
                ApplicationLog.Instance.Error(e);
            }
		}

		public void DeleteLog()
		{
			// Takes the same lock as SaveLog, so a clear never interleaves with an append.
			lock (this.m_objConfigXmlElement)
			{
				// Ensures the section exists, so clearing a file that was never written to still
				// works.
				if (!this.SectionExists(ActivityFile.strSECTION))
                    this.m_objConfigXmlElement.AppendChild(this.CreateElement(ActivityFile.strSECTION));

				XmlElement xmlRootElement = GetXMLElement(ActivityFile.strSECTION);
				// Removes every Log child, and also any attributes, of the section.
				xmlRootElement.RemoveAll();
				SetXMLElement(xmlRootElement);
                // Clears the list to match the emptied section. LogAdded is not raised, and no
                // other notification is given.
                this.Logs.Clear();
			}
		}

		#endregion Public Methods
	}
}
