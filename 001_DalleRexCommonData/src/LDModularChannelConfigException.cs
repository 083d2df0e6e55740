using System;

namespace DalleRex.CommonData
{
	/// <summary>
	/// Defines an Exception type thrown during operations handled in LD Library in a way self speaking of the method.
	/// </summary>
	public class LDModularChannelConfigException : System.Exception
	{
		/// <summary>
		/// Defines an Exception type thrown during operations handled in LD Library in 
		/// a way self speaking of the method.
		/// Allows an appended message to be sent and a reason for exception.
		/// </summary>
		/// <param name="EMessage">Appended message.</param>
		/// <param name="e">Reason for exception.</param>
		public LDModularChannelConfigException
			(string EMessage, System.Exception e): base(EMessage,e)
		{
		}

		/// <summary>
		/// Defines an Exception type thrown during operations handled in LD Library in a way self speaking of the method.
		/// </summary>
		public LDModularChannelConfigException(System.Exception e): base(e.Message, e)
		{
			
		}
	}
}
