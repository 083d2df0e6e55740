using System.Threading;
namespace DalleRex.CommonData
{
	/// <summary>
	/// ProgressiveMutex class
	/// Mutex helper carrying a lock reason for diagnostic purposes.
	/// </summary>
	public class ProgressivMutex
	{
		#region Accessors
		/// <summary>
		/// Read-only and never assigned here, so it stays null.
		/// </summary>
		public string LockReason
		{
			get {return m_sLockReason;}
		}
		#endregion
		// Variables
		private string m_sLockReason;
	}
}
