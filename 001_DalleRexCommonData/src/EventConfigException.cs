/*
 * Exception for EventConfig errors; the constructor taking only an exception copies e's message
 * and keeps e as InnerException, so e must not be null.
 */
using System;

namespace DalleRex.CommonData
{
	/// <summary>
	/// Summary description for EventConfigException.
	/// </summary>
	public class EventConfigException : System.Exception
	{	 public EventConfigException(System.Exception e): base(e.Message, e) {}
		                             
	 public EventConfigException(string M, System.Exception E): base(M, E) {}
 
	 public EventConfigException(string StrMessage) : base(StrMessage) {}}
}
