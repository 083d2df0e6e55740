/*
 * Exception for master configuration errors; the exception-only constructor reuses e's message and
 * keeps e as the inner exception, so e must not be null.
 */
using System;

namespace DalleRex.CommonData
{
	/// <summary>
	/// Summary description for MasterConfigurationException.
	/// </summary>
	public class MasterConfigurationException : System.Exception
	{
		public MasterConfigurationException(System.Exception e): base(e.Message, e) {}
		                             
		public MasterConfigurationException(string M, System.Exception E): base(M, E) {}
 
		public MasterConfigurationException(string StrMessage) : base(StrMessage) {}}
}
