using System;

namespace DalleRex.CommonData
{
	/// <summary>
	/// A span of time from Start to End.
	/// </summary>
	public class DateRange
	{
		public DateRange(DateTime dtStart, DateTime dtEnd)
		{
			Start = dtStart;
			End = dtEnd;
		}

		public DateTime Start { get; private set; }
		public DateTime End { get; private set; }
	}
}
