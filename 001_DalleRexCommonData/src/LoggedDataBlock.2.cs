using System;
using Valmebex.Utilities;

namespace DalleRex.CommonData
{
	/// <summary>
	/// Summary description for LoggedDataBlock.
	/// </summary>
	public partial class LoggedDataBlock
	{
		#region Accessors
		public LoggingFunction LoggingFunction
		{
			set {m_objLoggingFunction = value;}
			get {return m_objLoggingFunction;}
		}
		public double this[int index]
		{
			// Throws if the stored reading is not a boxed double.
			get {return (double)DataReadings[index];}
		}
		/// <summary>
		/// Always returns true whatever arguments are given.
		/// </summary>
		public bool this[DateTime start, double SamplingInterval]
		{
			get {return true;}
		}
		#endregion
		#region Privates
		private LoggingFunction m_objLoggingFunction = null;
		#endregion

		public LoggedDataBlock(LoggingFunction loggingFunction)
		{
			m_objLoggingFunction = loggingFunction;
		}
	}
}
