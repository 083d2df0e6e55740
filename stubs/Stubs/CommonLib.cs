// Stand-in for the maker's CommonLib library, which can't be had. Written from the callers in part 001
// (EventDataBlock): only the members they read. The host program creates it with what a data file's name tells
// and sets it on an EventDataBlock; it answers what it was given.
namespace CommonLib
{
	/// <summary>
	/// What a data file's name tells: the site name and the numeric site ids ("NULL" when the name has none).
	/// </summary>
	public class FileNameInformation
	{
		private readonly string m_strSite;
		private readonly string[] m_arNumericSiteId;

		public FileNameInformation(string site, string[] numericSiteId)
		{
			m_strSite = site;
			m_arNumericSiteId = numericSiteId;
		}

		public string Site
		{
			get { return m_strSite; }
		}

		public string[] numeric_SiteId
		{
			get { return m_arNumericSiteId; }
		}
	}
}
