/*
 * Plain application exception with a message and an optional inner exception;
 * LoggingFunctionType.Parse throws it for unrecognised names.
 */
using System;
using System.Security.Permissions;


namespace DalleRex.CommonData
{
	public class LoggedDataException : System.ApplicationException 
	{
		public LoggedDataException(string strMessage) : base(strMessage) {}
		public LoggedDataException(string strMessage, System.Exception innerException) : base(strMessage, innerException) {}
	}
}
