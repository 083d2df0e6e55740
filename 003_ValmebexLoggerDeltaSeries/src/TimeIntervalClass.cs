/*
 * Turns a logger interval code into its length as a TimeSpan, so the codes a logger sends can be
 * used in time arithmetic.
 */
using System;

namespace Valmebex.Logger.DeltaSeries
{
    public static class TimeIntervalClass
    {
        /// <summary>
        /// The length of an interval; OFF and codes the enumeration does not name give zero.
        /// </summary>
        public static TimeSpan ToTimeSpan(TimeInterval interval)
        {
            // Each named code maps to a fixed length built with the matching TimeSpan factory, so
            // FIFTEEN_MIN gives 15 minutes, or 900 seconds.
            switch (interval)
            {
                case TimeInterval.ONE_SEC: return TimeSpan.FromSeconds(1);
                case TimeInterval.TWO_SEC: return TimeSpan.FromSeconds(2);
                case TimeInterval.THREE_SEC: return TimeSpan.FromSeconds(3);
                case TimeInterval.FIVE_SEC: return TimeSpan.FromSeconds(5);
                case TimeInterval.TEN_SEC: return TimeSpan.FromSeconds(10);
                case TimeInterval.FIFTEEN_SEC: return TimeSpan.FromSeconds(15);
                case TimeInterval.TWENTY_SEC: return TimeSpan.FromSeconds(20);
                case TimeInterval.THIRTY_SEC: return TimeSpan.FromSeconds(30);
                // From here lengths are given in minutes rather than seconds, so ONE_MIN is the
                // same span as 60 seconds.
                case TimeInterval.ONE_MIN: return TimeSpan.FromMinutes(1);
                case TimeInterval.TWO_MIN: return TimeSpan.FromMinutes(2);
                case TimeInterval.THREE_MIN: return TimeSpan.FromMinutes(3);
                case TimeInterval.FIVE_MIN: return TimeSpan.FromMinutes(5);
                case TimeInterval.TEN_MIN: return TimeSpan.FromMinutes(10);
                case TimeInterval.FIFTEEN_MIN: return TimeSpan.FromMinutes(15);
                case TimeInterval.TWENTY_MIN: return TimeSpan.FromMinutes(20);
                case TimeInterval.THIRTY_MIN: return TimeSpan.FromMinutes(30);
                // Hours are used from ONE_HOUR up, and TWENTYFOUR_HOUR gives a full day of 86,400
                // seconds.
                case TimeInterval.ONE_HOUR: return TimeSpan.FromHours(1);
                case TimeInterval.TWO_HOUR: return TimeSpan.FromHours(2);
                case TimeInterval.THREE_HOUR: return TimeSpan.FromHours(3);
                case TimeInterval.FOUR_HOUR: return TimeSpan.FromHours(4);
                case TimeInterval.SIX_HOUR: return TimeSpan.FromHours(6);
                case TimeInterval.EIGHT_HOUR: return TimeSpan.FromHours(8);
                case TimeInterval.TWELVE_HOUR: return TimeSpan.FromHours(12);
                case TimeInterval.TWENTYFOUR_HOUR: return TimeSpan.FromHours(24);
                // OFF (code 0) lands here, and so does any byte the enumeration does not name,
                // such as 25. A zero result therefore stands for both "no interval" and "unknown
                // code", and no exception is thrown.
                default: return TimeSpan.Zero;
            }
        }
    }
}
