/*
 * An SLI logging-function configuration, built from an SLIChannelConfig and adding nothing to its
 * base class.
 */
using DalleRex.CommonData;


namespace Valmebex.SLI
{
	/// <summary>
	/// Summary description for SLILoggingFunctionConfig.
	/// </summary>
	public class SLILoggingFunctionConfig : DalleRex.CommonData.LoggingFunctionConfig
	{
		public SLILoggingFunctionConfig(SLIChannelConfig objSLIChannelConfig) : base (objSLIChannelConfig)
		{}

	}
}
