/*
 * Exception for SetPwLdSys errors; the parameterless constructor passes an empty message, and the
 * exception-only one copies e's message and keeps e as its inner exception.
 */
using System;

namespace DalleRex.CommonData
{
	/// <summary>
	/// Summary description for ExceptionSetPwLdSys.
	/// </summary>
	public class ExceptionSetPwLdSys : System.Exception
	{
		public ExceptionSetPwLdSys(): base("")
		{

		}
		public ExceptionSetPwLdSys(System.Exception e): base(e.Message, e){}
		                             
		public ExceptionSetPwLdSys(string M, System.Exception E): base(M, E){}
 
		public ExceptionSetPwLdSys(string StrMessage) : base(StrMessage){}
	}
}
