/*
 * Exception for ProgressivMutex errors; the exception-only constructor copies e's message and
 * keeps e as the inner exception, so e must not be null.
 */
using System;

namespace DalleRex.CommonData
{
	/// <summary>
	/// Summary description for ProgressivMutexException.
	/// </summary>
	public class ProgressivMutexException : System.Exception
	{
		public ProgressivMutexException(System.Exception e) : base (e.Message, e) {}                             
		public ProgressivMutexException(string M, System.Exception E) : base(M, E) {}
		public ProgressivMutexException(string StrMessage) : base(StrMessage) {}
	}
}
