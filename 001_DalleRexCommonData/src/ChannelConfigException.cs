using System;

namespace DalleRex.CommonData
{
	/// <summary>
	/// Exception thrown during ChannelConfig.LoadData operations
	/// </summary>
	public class ChannelConfigException: System.Exception
	{
		/// <summary>
		/// Exception thrown during ChannelConfig.LoadData operations" 
		/// identifies cause of Exception.
		/// </summary>
		/// <param name="strMessage">Coeses of error.</param>
		public ChannelConfigException(string strMessage) : base(strMessage)
		{
		}
		/// <summary>
		/// Exception thrown during ChannelConfig.LoadData operations" 
		/// identifies cause of Exception.
		/// </summary>
		/// <param name="strMessage">Cause of error.</param>
		/// <param name="e">Throws causing exception.</param>
		public ChannelConfigException(string strMessage, System.Exception e) : base(strMessage,e)
		{
		}

		/// <summary>
		/// Parameterless form for callers that have no message.
		/// </summary>
		public ChannelConfigException() : base()
		{
		}
	}
}
