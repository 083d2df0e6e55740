/*
 * Part of LoggedDataBlock linking a block to its owning LoggingFunction; the indexer by start time
 * and sampling interval returns true whatever it is given.
 */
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
			set {m_objOwnerLoggingFunction = value;}
			get {return m_objOwnerLoggingFunction;}
		}
		public bool this[DateTime start, double SamplingInterval]
		{
			get {return true;}
		}
		#endregion
	}
}
