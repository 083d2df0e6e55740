using System;

namespace DalleRex.CommonData
{
	/// <summary>
	/// An exception to indicate that no data has been found in a XML file for a Logging Function.
	/// </summary>
	public class LDNoDataFoundException : LoggedDataException
	{
		private string m_strErrorMessage;

		public LDNoDataFoundException(string strSiteName, string strLoggingFunctionName, string strMessageFormat) : this(strSiteName, strLoggingFunctionName, strMessageFormat, null)
		{}
		/// <summary>
		/// The format receives the function name as {0} and the site as {1}; the same text is also
		/// kept privately.
		/// </summary>
		public LDNoDataFoundException(string strSiteName, string strLoggingFunctionName, string strMessageFormat, System.Exception e) : base(string.Format(strMessageFormat, strLoggingFunctionName, strSiteName), e)
		{
			m_strErrorMessage = string.Format(strMessageFormat, strLoggingFunctionName, strSiteName);
		}
	}
}
