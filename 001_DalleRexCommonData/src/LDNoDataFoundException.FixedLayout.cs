/*
 * Application exception whose message joins the site name, the error message and the logging
 * function description, in that order, with spaces between them.
 */
using System;
using System.Security.Permissions;


namespace DalleRex.CommonData
{
    public class LDNoDataFoundException : System.ApplicationException
    {
        /// <summary>
        /// For example ("SiteA", "Flow", "no data") gives "SiteA no data Flow".
        /// </summary>
        public LDNoDataFoundException(string strSiteName, string strLoggingFunctionDesc, string strErrorMessage)
            : base(string.Format("{0} {1} {2}", strSiteName, strErrorMessage, strLoggingFunctionDesc)) { }
        public LDNoDataFoundException(string strSiteName, string strLoggingFunctionDesc, string strErrorMessage, System.Exception innerException)
            : base(string.Format("{0} {1} {2}", strSiteName, strErrorMessage, strLoggingFunctionDesc), innerException) { }
    }

}
