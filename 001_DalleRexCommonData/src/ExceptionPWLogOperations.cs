/*
 * Exception for PWLogOperations errors; the constructor taking only an exception reuses its
 * message and keeps it as InnerException, so it must not be null.
 */
using System;

namespace DalleRex.CommonData
{
	/// <summary>
	/// PWLogOperations Exceptions
	/// </summary>
	public class ExceptionPWLogOperations : System.Exception
	{	 public ExceptionPWLogOperations(System.Exception e): base(e.Message, e) {}
                                               
		 public ExceptionPWLogOperations(string M, System.Exception E): base(M, E) {}
 
		 public ExceptionPWLogOperations(string StrMessage) : base(StrMessage) {}}
}
