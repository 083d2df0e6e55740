using System;

namespace DalleRex.CommonData
{
	/// <summary>
	/// Start and end dates of logged file data.
	/// </summary>
	public class DatesLoggedData
	{
		#region Accessors
		/// <summary>
		/// The comparison returns MinValue exactly when the field is MinValue, so the getter simply
		/// returns the stored value; MinValue means "not set".
		/// </summary>
		public System.DateTime FileStart
		{
			// If access when set then return Min values
			get { return m_dtFileStart==System.DateTime.MinValue?System.DateTime.MinValue:m_dtFileStart;}
			set { m_dtFileStart = value;} 
		}
		public System.DateTime FileEnd
		{
			get { return m_dtFileEnd==System.DateTime.MinValue?System.DateTime.MinValue:m_dtFileEnd;}
			set { m_dtFileEnd = value;} 
		}
		#endregion
		#region privates
		private         System.DateTime        m_dtFileStart = System.DateTime.MinValue;
		private         System.DateTime        m_dtFileEnd   = System.DateTime.MinValue;
		#endregion
	}
}
