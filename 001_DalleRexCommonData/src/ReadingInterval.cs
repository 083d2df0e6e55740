/*
 * Wraps a reading interval held as a ReadingIntervalEnum whose underlying value is a number of
 * seconds, since the constructors and GetTimeSpan convert between the two by casting. Text goes in
 * through Parse, which turns a count and a localised unit word into seconds, and comes out through
 * ToString, which uses LoggingFunction helpers. Implicit conversions let the class and the enum
 * stand in for each other. GetAvailableReadingIntervals cuts inclusive ranges from the enum's
 * declared values, and one static resource manager supplies every localised word.
 */
using System;
using System.Resources;
using System.Reflection;
using Valmebex.Utilities;

namespace DalleRex.CommonData {
    public class ReadingInterval {
        /// <summary>
        /// Static, so every instance and static member reads unit words from the same
        /// DalleRex.CommonData.Language resources of this assembly.
        /// </summary>
        private static ResourceManager objCommonDataResourceManager = new ResourceManagerEx("DalleRex.CommonData.Language",Assembly.GetExecutingAssembly());

        /// <summary>
        /// Stays riUnknown whenever the given interval equals no declared member.
        /// </summary>
        private ReadingIntervalEnum m_eReadingInterval = ReadingIntervalEnum.riUnknown;

        public ReadingInterval() : this(ReadingIntervalEnum.riUnknown){
        }

        /// <summary>
        /// Goes through the TimeSpan constructor, so an enum value that is not a declared member
        /// comes back as riUnknown.
        /// </summary>
        public ReadingInterval(ReadingIntervalEnum eReadingInterval): this(TimeSpan.FromSeconds((int)eReadingInterval)){
        }

        /// <summary>
        /// Truncates the span to whole seconds and keeps the first declared member with that value;
        /// for example 300.7 seconds is compared as 300, and a span matching no member leaves
        /// riUnknown.
        /// </summary>
        public ReadingInterval(TimeSpan tsInterval) {
            m_eReadingInterval = ReadingIntervalEnum.riUnknown;
            foreach (ReadingIntervalEnum eInterval in Enum.GetValues(typeof(ReadingIntervalEnum))) {
                if ((int)tsInterval.TotalSeconds == (int)eInterval) {
                    m_eReadingInterval = eInterval;
                    break;
                }
            }
        }

        #region Service routines
        /// <summary>
        /// Expects a non-negative integer and a unit word; for example "5 minutes" gives 5, then
        /// TimeSpan.FromMinutes(5).TotalSeconds, which is 300, cast to the enum. A month counts as
        /// 28 days and a year as 365 days, so "1 month" gives 28 * 86400 = 2419200 seconds.
        /// </summary>
        public static ReadingIntervalEnum Parse(string value) {
            ReadingIntervalEnum eInterval = ReadingIntervalEnum.riUnknown;
            // Trims the ends and collapses double spaces before splitting on single spaces; text
            // such as "5" or "5 min extra" gives a part count other than two and ends in the
            // exception below.
            string[] rsInterval = value.Trim().ToUpper().Replace("  ", " ").Split(new char[] {' '});
            // Any exception inside, such as a FormatException or OverflowException from
            // Convert.ToInt32 on "x minutes", is swallowed so the value stays riUnknown and the
            // common exception below is thrown.
            try
            {
                if (rsInterval != null) 
				{
					if (rsInterval.Length == 2) {
                        int iNum = Convert.ToInt32(rsInterval[0]);
                        // A negative count skips every unit test and leaves riUnknown.
                        if (iNum >= 0) {
                            // The unit is matched as a localised substring, ignoring case, checked
                            // in order seconds, minutes, hours, days, weeks, months, years; the
                            // first match wins.
                            if ( rsInterval[1].IndexOf(GetUpperString("srSecond")) >= 0 || 
                                 rsInterval[1].IndexOf(GetUpperString("srSecondAbr")) >= 0 ||
                                 rsInterval[1].IndexOf(GetUpperString("srSecondPlural")) >= 0) {
                                eInterval = (ReadingIntervalEnum)iNum;
                            }
                            else if (rsInterval[1].IndexOf(GetUpperString("srMinute")) >= 0 ||
                                 rsInterval[1].IndexOf(GetUpperString("srMinuteAbr")) >= 0 ||
                                 rsInterval[1].IndexOf(GetUpperString("srMinutePlural")) >= 0 ) {
                                eInterval = (ReadingIntervalEnum)TimeSpan.FromMinutes(iNum).TotalSeconds;
                            }
                            else if ( rsInterval[1].IndexOf(GetUpperString("srHour")) >= 0 ||
                                rsInterval[1].IndexOf(GetUpperString("srHourPlural")) >= 0 ) {
                                eInterval = (ReadingIntervalEnum)TimeSpan.FromHours(iNum).TotalSeconds;
                            }
                            else if ( rsInterval[1].IndexOf(GetUpperString("srDay")) >= 0 || 
                                    rsInterval[1].IndexOf(GetUpperString("srDayPlural")) >= 0 ) {
                                eInterval = (ReadingIntervalEnum)TimeSpan.FromDays(iNum).TotalSeconds;
                            }
                            else if (rsInterval[1].IndexOf(GetUpperString("srWeek")) >= 0 ||
                                  rsInterval[1].IndexOf(GetUpperString("srWeekPlural")) >= 0) {
                                // A week is counted as seven days, so "1 week" gives 604800
                                // seconds.
                                eInterval = (ReadingIntervalEnum)TimeSpan.FromDays(iNum * 7).TotalSeconds;
                            }
                            else if (rsInterval[1].IndexOf(GetUpperString("srMonth")) >= 0 ||
                                  rsInterval[1].IndexOf(GetUpperString("srMonthPlural")) >= 0) {
                                eInterval = (ReadingIntervalEnum)TimeSpan.FromDays(iNum * 28).TotalSeconds;
                            }
                            else if ( rsInterval[1].IndexOf(GetUpperString("srYear")) >= 0 ||
                                rsInterval[1].IndexOf(GetUpperString("srYearPlural")) >= 0 ) {
                                eInterval = (ReadingIntervalEnum)TimeSpan.FromDays(iNum * 365).TotalSeconds;
                            }
                        }
					}
				}
            }catch {}
			
            // Reached both on unparsable text and on any result equal to riUnknown; the message
            // carries the original, untrimmed value.
            if (eInterval == ReadingIntervalEnum.riUnknown) {
                throw new LoggedDataException("Unknown reading interval (" + value + ")");
            }
            return eInterval;
        }

        /// <summary>
        /// The localised word in upper case, as Parse compares it with the upper-cased text.
        /// </summary>
        private static string GetUpperString(string strResourceID) {
            return objCommonDataResourceManager.GetString(strResourceID).ToUpper();
        }

        /// <summary>
        /// Only a known interval is turned into a TimeSpan; the count and the unit description come
        /// from the two LoggingFunction helpers, joined by one space.
        /// </summary>
        public override string ToString() {
            string sInterval = "Unknown";
            if (m_eReadingInterval != ReadingIntervalEnum.riUnknown)
            {
                TimeSpan tsInterval = this.GetTimeSpan();
                sInterval = string.Format("{0} {1}", LoggingFunction.GetMostAppropriateTimeUnits(tsInterval),LoggingFunction.GetMostAppropriateTimeUnitsDesc(tsInterval));
            }
            return sInterval;
        }

        /// <summary>
        /// Replaces every exact, case-sensitive occurrence of "24", a space and the localised hour
        /// word with "1", a space and the localised day word, so a 24-hour description reads as one
        /// day.
        /// </summary>
        public static string CheckTwentyFourHourDataBaseString(string a_strDescription)
        {
            return a_strDescription.Replace(String.Format("{0} {1}", "24", objCommonDataResourceManager.GetString("srHour")), String.Format("{0} {1}", "1", objCommonDataResourceManager.GetString("srDay")));
        }

        /// <summary>
        /// Reads the field directly, so converting a null reference throws NullReferenceException.
        /// </summary>
        public static implicit operator ReadingIntervalEnum(ReadingInterval value) {
            return value.m_eReadingInterval;
        }

        /// <summary>
        /// Builds a new instance, so an undeclared enum value turns into riUnknown on the way.
        /// </summary>
        public static implicit operator ReadingInterval(ReadingIntervalEnum value) {
            return new ReadingInterval(value);
        }

        /// <summary>
        /// With no bounds given the range runs from ri1sec up to the last declared value.
        /// </summary>
        public static ReadingIntervalEnum[] GetAvailableReadingIntervals() {
            return GetAvailableReadingIntervals(ReadingIntervalEnum.riUnknown);
        }

        /// <summary>
        /// The lower bound is fixed at ri1sec; riUnknown as the upper bound is widened in the
        /// three-argument overload.
        /// </summary>
        public static ReadingIntervalEnum[] GetAvailableReadingIntervals(ReadingIntervalEnum eMaxInterval) {
            return GetAvailableReadingIntervals(ReadingIntervalEnum.ri1sec, eMaxInterval);
        }

        /// <summary>
        /// Returns available reading intervals in this interval
        /// </summary>
        /// <param name="eMinInterval">the lower bound of the reading interval</param>
        /// <param name="eMaxInterval">the upper bound of the reading interval</param>
        /// <returns>an array of reading intervals</returns>
        public static ReadingIntervalEnum[] GetAvailableReadingIntervals(ReadingIntervalEnum eMinInterval, ReadingIntervalEnum eMaxInterval) {
            // Enum.GetValues returns members sorted by underlying value, so array order is
            // ascending seconds and the slice runs from the shorter interval to the longer.
            Array rstReadingIntervals = Enum.GetValues(typeof(ReadingIntervalEnum));
            // riUnknown means no upper limit and is replaced by the last value in that sorted
            // array.
            if (eMaxInterval == ReadingIntervalEnum.riUnknown) {
                eMaxInterval = (ReadingIntervalEnum)rstReadingIntervals.GetValue(rstReadingIntervals.Length - 1);
            }
            int iMin = -1;
            int iMax = -1;
            // The slice is inclusive at both ends: bounds found at indices 2 and 5 give 5 - 2 + 1
            // = 4 members.
            for (int i = 0; i < rstReadingIntervals.Length; i++) {
                if ((ReadingIntervalEnum)rstReadingIntervals.GetValue(i) == eMinInterval) {
                    iMin = i;
                }
                if ((ReadingIntervalEnum)rstReadingIntervals.GetValue(i) == eMaxInterval) {
                    iMax = i;
                }
            }
            ReadingIntervalEnum[] rstReadingInterval = new ReadingIntervalEnum[iMax-iMin+1];
            Array.Copy(rstReadingIntervals, iMin, rstReadingInterval, 0, rstReadingInterval.Length);
            return rstReadingInterval;
        }

        /// <summary>
        /// Inverse of the TimeSpan constructor for declared members; a stored 300 gives five
        /// minutes.
        /// </summary>
        public TimeSpan GetTimeSpan() {
            return TimeSpan.FromSeconds((int)m_eReadingInterval);
        }
        #endregion
    }
}
