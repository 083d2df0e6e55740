/*
 * Wraps a ReadingsTypeEnum value so that it can be compared, shown and parsed as text. ToString
 * gives either a fixed English name or a localised resource word, Parse reads English or localised
 * text back into an enum value, and the implicit conversions let the class and the enum replace
 * each other. CompareTo orders instances and raw enum values by the enum's underlying value. One
 * static resource manager supplies every localised word.
 */
using System;
using System.Resources;
using System.Globalization;
using System.Threading;
using System.Reflection;

namespace DalleRex.CommonData {
    public class ReadingsType : System.IComparable {
        private ReadingsTypeEnum m_eReadingsType = ReadingsTypeEnum.Unknown;

        /// <summary>
        /// Plain ResourceManager over the same DalleRex.CommonData.Language resources that
        /// ReadingInterval reads, shared by all instances.
        /// </summary>
        private static ResourceManager resourceManager = new ResourceManager("DalleRex.CommonData.Language",Assembly.GetExecutingAssembly());

        public ReadingsType(ReadingsTypeEnum value) {
            m_eReadingsType = value;
        }

        public ReadingsType() : this(ReadingsTypeEnum.Unknown) {
        }

        #region Services routines
        /// <summary>
        /// Reads and writes the wrapped value; the property shares its name with its enum type.
        /// </summary>
        public ReadingsTypeEnum ReadingsTypeEnum {
            get {
                return m_eReadingsType;
            }
            set {
                m_eReadingsType = value;
            }
        }

        /// <summary>
        /// Defaults to the localised text.
        /// </summary>
        public override string ToString() {
            return ToString(false);
        }

        /// <summary>
        /// Accepts another ReadingsType or a boxed ReadingsTypeEnum and compares underlying enum
        /// values; anything else, null included, raises ArgumentException.
        /// </summary>
        public Int32 CompareTo(Object objValue)
        {
            if (objValue is ReadingsType) {
                ReadingsType other = (ReadingsType)objValue;
                return this.m_eReadingsType.CompareTo(other.m_eReadingsType);
            }
            else if (objValue is ReadingsTypeEnum) {
                ReadingsTypeEnum other = (ReadingsTypeEnum)objValue;
                return this.m_eReadingsType.CompareTo(other);
            }
            throw new ArgumentException("object is not a ReadingsType");
        }

        /// <summary>
        /// With bEnglishValue true, six members return fixed English words; otherwise they return
        /// their resource strings. The culture in force on entry is put back in the finally block,
        /// whatever the switch does.
        /// </summary>
        public string ToString(bool bEnglishValue) {
            string sReadingsType;
            CultureInfo language = Thread.CurrentThread.CurrentCulture;
            try {
                switch (m_eReadingsType) {
                    case ReadingsTypeEnum.Average:
                        sReadingsType = (bEnglishValue ? "Average" : resourceManager.GetString("srAverage"));
                        break;
                    case ReadingsTypeEnum.Min:
                        sReadingsType = (bEnglishValue ? "Min" : resourceManager.GetString("srMinimumAbr"));
                        break;
                    case ReadingsTypeEnum.Max:
                        sReadingsType = (bEnglishValue ? "Max" : resourceManager.GetString("srMaximumAbr"));
                        break;
                    case ReadingsTypeEnum.PeriodTotal:
                        sReadingsType = (bEnglishValue ? "Period Total" : resourceManager.GetString("srPeriodTotal"));
                        break;
                    case ReadingsTypeEnum.CumulativeTotal:
                        sReadingsType = (bEnglishValue ? "Cumulative Total" : resourceManager.GetString("srCumulativeTotal"));
                        break;
                    case ReadingsTypeEnum.Comparison:
                        sReadingsType = (bEnglishValue ? "Comparison" : resourceManager.GetString("srComparison"));
                        break;
                    case ReadingsTypeEnum.Reading:
                    case ReadingsTypeEnum.Events:
                    case ReadingsTypeEnum.MinMax:
                    case ReadingsTypeEnum.Rate:
                    case ReadingsTypeEnum.Raw:
                    case ReadingsTypeEnum.Standard:
                        // The Delta series readings have no resource text; their name is used.
                        sReadingsType = m_eReadingsType.ToString();
                        break;
                    // Unknown and any undeclared value land here.
                    default:
                        sReadingsType = (bEnglishValue ? "Unknown" : resourceManager.GetString("srUnknown"));
                        break;
                }
            } finally {
                Thread.CurrentThread.CurrentCulture = language;
            }
            return sReadingsType;
        }

        /// <summary>
        /// Upper-cases without trimming, so leading spaces defeat every prefix test. Tests run in a
        /// fixed order and the first hit wins: exact Delta names, then prefixes for Average, Min,
        /// Max, PeriodTotal, CumulativeTotal and Comparison, each in English and in localised form.
        /// For example "Maximum" becomes "MAXIMUM", fails the AV and MIN tests and matches MAX.
        /// </summary>
        public static ReadingsTypeEnum Parse(string value) {
            ReadingsTypeEnum eReadingsType = ReadingsTypeEnum.Unknown;
            string sReadingsType = value.ToUpper();
            // The Delta series readings are matched by their whole name first, so "MinMax" is not
            // read as Min.
            foreach (ReadingsTypeEnum eDelta in new[] { ReadingsTypeEnum.Reading, ReadingsTypeEnum.Events, ReadingsTypeEnum.MinMax,
                                                        ReadingsTypeEnum.Rate, ReadingsTypeEnum.Raw, ReadingsTypeEnum.Standard }) {
                if (sReadingsType == eDelta.ToString().ToUpper())
                    return eDelta;
            }
            // Prefix matching lets "AV", "AVG" and "Average" all map to Average.
            if (sReadingsType.StartsWith("AV") ||
                 sReadingsType.StartsWith(resourceManager.GetString("srAverage").ToUpper())  ||
                 sReadingsType.StartsWith(resourceManager.GetString("srAverageAbr").ToUpper()) ) {
                eReadingsType = ReadingsTypeEnum.Average;
            }
            else if ( sReadingsType.StartsWith("MIN") ||
                  sReadingsType.StartsWith(resourceManager.GetString("srMinimum").ToUpper()) || 
                  sReadingsType.StartsWith(resourceManager.GetString("srMinimumAbr").ToUpper()) ) {
                eReadingsType = ReadingsTypeEnum.Min;
            }
            else if (sReadingsType.StartsWith("MAX") ||
                  sReadingsType.StartsWith(resourceManager.GetString("srMaximum").ToUpper()) ||
                  sReadingsType.StartsWith(resourceManager.GetString("srMaximumAbr").ToUpper())) {
                eReadingsType = ReadingsTypeEnum.Max;
            }
            else if (sReadingsType.StartsWith("PER") ||
                 sReadingsType.StartsWith(resourceManager.GetString("srPeriodTotal").Substring(0,3).ToUpper())) {
                // The localised period total word is compared on its first three letters only,
                // like the English PER prefix.
                eReadingsType = ReadingsTypeEnum.PeriodTotal;
            }
            else if (sReadingsType.StartsWith("TOT") ||
                  sReadingsType.StartsWith("CUM") ||
                  sReadingsType.StartsWith(resourceManager.GetString("srTotal").Substring(0, 3).ToUpper()) || 
                  sReadingsType.StartsWith(resourceManager.GetString("srCumulativeTotal").Substring(0, 3).ToUpper())) {
                // Both total and cumulative total texts land here, so "Total" alone means a
                // cumulative total.
                eReadingsType = ReadingsTypeEnum.CumulativeTotal;
            }
            else if (sReadingsType.StartsWith("COM") ||
                  sReadingsType.StartsWith(resourceManager.GetString("srComparison").ToUpper())) {
                eReadingsType = ReadingsTypeEnum.Comparison;
            }
            else {
                // Parse never returns Unknown: text that matches no test throws, with the
                // localised message and the original value.
                throw new LoggedDataException(string.Format("{0} ({1})", resourceManager.GetString("srUnknownDataReadingsType"),value));
            }
            return eReadingsType;
        }

        /// <summary>
        /// Reads the field directly, so converting a null reference throws NullReferenceException.
        /// </summary>
        public static implicit operator ReadingsTypeEnum(ReadingsType value) {
            return value.m_eReadingsType;
        }

        /// <summary>
        /// Each conversion from the enum allocates a new wrapper.
        /// </summary>
        public static implicit operator ReadingsType(ReadingsTypeEnum value) {
            return new ReadingsType(value);
        }

        #endregion
    }
}
