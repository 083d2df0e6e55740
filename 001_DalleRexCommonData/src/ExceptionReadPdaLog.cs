/*
 * Exception for errors while reading a PDA log; the exception-only constructor reuses e's message
 * and keeps e as the inner exception.
 */
using System;

namespace DalleRex.CommonData
{
	/// <summary>
	/// Summary description for ExceptionReadPdaLog.
	/// </summary>
	public class ExceptionReadPdaLog : System.Exception
	{
		public ExceptionReadPdaLog(System.Exception e): base(e.Message, e)
		{
		}

		public ExceptionReadPdaLog(string M, System.Exception E): base(M, E)
		{
		}

		public ExceptionReadPdaLog(string StrMessage) : base(StrMessage)
		{
		}
	}
}
