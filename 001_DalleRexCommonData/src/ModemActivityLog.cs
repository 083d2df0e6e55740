/*
 * Read-only record of one modem activity entry: time, site name, phone number, description and
 * activity kind, all set once by the constructor.
 */
using System;

namespace DalleRex.CommonData
{
	/// <summary>
	/// Summary description for ModemActivityLog.
	/// </summary>
    public class ModemActivityLog
	{
        private DateTime m_objDateTime;
        private string strSiteName = "";
        private string strPhone = "";
        private string m_strDescription = "";
        /// <summary>
        /// The field initializers give empty strings and Normal, but the constructor overwrites
        /// every field, so null arguments stay null.
        /// </summary>
        private enActivityMessage enActivity = enActivityMessage.Normal;
        public DateTime Time { get { return m_objDateTime; } }
        public string Description { get { return m_strDescription; } }
        public string SiteName { get { return strSiteName; } }
        public string PhoneNumber { get { return strPhone; } }
        public enActivityMessage Activity { get { return enActivity; } }
        /// <summary>
        /// Arguments are stored as given, without checks.
        /// </summary>
        public ModemActivityLog(DateTime a_objDateTime, string a_strName, string a_strPhone, string a_strDescription, enActivityMessage a_enActivity)
		{
            m_objDateTime = a_objDateTime;
            strSiteName = a_strName;
            strPhone = a_strPhone;
            m_strDescription = a_strDescription;
            enActivity = a_enActivity;
		}
	}
}
