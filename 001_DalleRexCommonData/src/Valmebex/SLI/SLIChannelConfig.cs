using DalleRex.CommonData;


namespace Valmebex.SLI
{
	/// <summary>
	/// Summary description for SLIChannelConfig.
	/// </summary>
	public class SLIChannelConfig : DalleRex.CommonData.ChannelConfig
	{
		/// <summary>
		/// Ties the channel to its owning SLI logger config through the base constructor.
		/// </summary>
		public SLIChannelConfig(SLILoggerConfig objSLILoggerConfig) : base (objSLILoggerConfig)
		{
		}

		/// <summary>
		/// Logging functions of an SLI channel are SLILoggingFunctionConfig objects.
		/// </summary>
		public override System.Type GetLoggingFunctionConfigType()
		{
			return typeof(SLILoggingFunctionConfig);
		}
	}
}
