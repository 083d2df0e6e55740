using System.Collections.Generic;
using Valmebex.UILibrary;
using System.Resources;

namespace Valmebex.Logger.DeltaSeries
{
    public static class TimeIntervalExtensions
    {
        /// <summary>
        /// Shared by every caller and keyed by interval alone. Whichever ResourceManager and prefix
        /// first build an interval's object decide its text for the rest of the process.
        /// </summary>
        private static Dictionary<TimeInterval, EnumUIObject> m_Cache = null;
        public static EnumUIObject GetIntervalAsUIObject(ResourceManager manager, string prefix, TimeInterval interval)
        {
            // The source holds exactly one interval, so the result always has exactly one element.
            return new List<EnumUIObject>(GetIntervalsAsUIObject(manager, prefix, new TimeInterval[] { interval }))[0];
        }

        /// <summary>
        /// Gets the supplied list of <see cref="TimeInterval"/> as <see cref="EnumUIObject"/>
        /// </summary>
        /// <param name="manager">The <see cref="ResourceManager"/> used to provide a localised string for each of the <see cref="TimeInterval"/>.</param>
        /// <param name="prefix">The prefix to prepend to each of the resource keys in <paramref name="manager"/>.</param>
        /// <param name="intervals">The intervals to return as <see cref="EnumUIObject"/>.</param>
        public static IEnumerable<EnumUIObject> GetIntervalsAsUIObject(ResourceManager manager, string prefix, IEnumerable<TimeInterval> intervals)
        {
            List<EnumUIObject> list = new List<EnumUIObject>();

            // Output keeps the input order. A repeated interval hits the cache, so the same object
            // appears twice. Empty input returns an empty list.
            foreach (TimeInterval interval in intervals)
            {
                bool foundInCache = false;

                if (m_Cache != null)
                {
                    if (m_Cache.ContainsKey(interval))
                    {
                        list.Add(m_Cache[interval]);
                        foundInCache = true;
                    }
                }
                else
                {
                    // Created lazily on the first element. It stays null if every call so far had
                    // empty input.
                    m_Cache = new Dictionary<TimeInterval, EnumUIObject>();
                }

                if (!foundInCache)
                {
                    // Built and cached only on a miss. Later calls for this interval ignore their
                    // manager and prefix.
                    EnumUIObject uio = new EnumUIObject(interval, manager, prefix);
                    m_Cache.Add(interval, uio);
                    list.Add(uio);
                }
            }

            return list;
        }

        /// <summary>
        /// Gets all the <see cref="TimeInterval"/> values as specified in <see cref="TimeIntervalClass.GetChannelLoggingIntervals"/> as <see cref="EnumUIObject"/>s.
        /// </summary>
        /// <param name="manager">The <see cref="ResourceManager"/> used to provide a localised string for each of the <see cref="TimeInterval"/>.</param>
        /// <param name="prefix">The prefix to prepend to each of the resource keys in <paramref name="manager"/>.</param>
        public static IEnumerable<EnumUIObject> GetChannelLoggingIntervalsAsUIObject(ResourceManager manager, string prefix)
        {
            return GetIntervalsAsUIObject(manager, prefix, TimeIntervalClass.GetChannelLoggingIntervals());
        }

        /// <summary>
        /// Gets all the <see cref="TimeInterval"/> values as specified in <see cref="TimeIntervalClass.GetMessagingWindowIntervals"/> as <see cref="EnumUIObject"/>s.
        /// </summary>
        /// <param name="manager">The <see cref="ResourceManager"/> used to provide a localised string for each of the <see cref="TimeInterval"/>.</param>
        /// <param name="prefix">The prefix to prepend to each of the resource keys in <paramref name="manager"/>.</param>
        public static IEnumerable<EnumUIObject> GetMessagingWindowIntervalsAsUIObject(ResourceManager manager, string prefix)
        {
            return GetIntervalsAsUIObject(manager, prefix, TimeIntervalClass.GetMessagingWindowIntervals());
        }
    }
}
