using System;

namespace DalleRex.CommonData
{
	/// <summary>
	/// Raised for event data that cannot be loaded.
	/// </summary>
	public class EventDataException : ApplicationException
	{
		public EventDataException(string strMessage) : base(strMessage) {}
	}

	/// <summary>
	/// An exception to indicate that no event data has been found in a XML file for a site; the
	/// format receives the site as {0}.
	/// </summary>
	public class EDNoDataFoundException : EventDataException
	{
		public EDNoDataFoundException(string strSiteName, string strMessageFormat) : base(string.Format(strMessageFormat, strSiteName))
		{
		}
	}
}
