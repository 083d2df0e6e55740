/*
 * Exception for ExtensionHandler errors; the exception-only constructor copies e's message and
 * keeps e as the inner exception, so e must not be null.
 */
using System;

namespace DalleRex.CommonData
{
	/// <summary>
	/// ExtensionException
	/// </summary>
	public class ExtensionHandlerException : System.Exception
	{
		 public ExtensionHandlerException(System.Exception e): base(e.Message, e)
		 {}
                                               
		 public ExtensionHandlerException(string M, System.Exception E): base(M, E)
		 {}
 
		 public ExtensionHandlerException(string StrMessage) : base(StrMessage)
		 {}
	}
}
