// Stand-in for the maker's CommonLib library, which can't be had. Written from the callers in part 001
// (EventDataBlock): only the members they read.
namespace CommonLib
{
	/// <summary>
	/// What a data file's name tells: the site name and the numeric site ids ("NULL" when the name has none).
	/// </summary>
	public class FileNameInformation
	{
		private readonly string m_strSite = "";
		private readonly string[] m_arNumericSiteId = new string[] { "NULL" };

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
