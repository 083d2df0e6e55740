using System.Collections.Generic;
using System.Linq;
using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// The kind of an alarm profile command.
    /// </summary>
    public enum ProfileType
    {
        /// <summary>A profile of alarm thresholds.</summary>
        AlarmProfile,
        /// <summary>The upper edge of an alarm envelope.</summary>
        EnvelopeHigh,
        /// <summary>The lower edge of an alarm envelope.</summary>
        EnvelopeLow
    }

    /// <summary>
    /// One of a channel's four alarm profiles, or of its four high or low envelopes, numbered 1 to
    /// 4: a threshold for each hour of the day. An empty value leaves that hour without one.
    /// <br />
    /// Syntax: #ALP&lt;number&gt;&lt;index&gt;,&lt;hour 0&gt;,...,&lt;hour 23&gt; (ENH for a high envelope, ENL for a low one)
    /// </summary>
    public class AlarmProfile : ChannelIndexCommand
    {
        /// <summary>The number of values: one per hour.</summary>
        private const int ValueCount = 24;

        /// <summary>Gets the values, from hour 0 to hour 23.</summary>
        public IEnumerable<FieldNullableFloat21> ProfileValues
        {
            get { return Fields.Cast<FieldNullableFloat21>(); }
        }

        /// <summary>
        /// Builds a profile or envelope with every value empty, using the standard prefixes "#" and
        /// "d".
        /// </summary>
        /// <param name="type">Whether this is a profile or the high or low envelope.</param>
        /// <param name="number">The profile number, 1 to 4.</param>
        /// <param name="index">The channel the profile belongs to.</param>
        public AlarmProfile(ProfileType type, int number, ChannelIndex index)
            : base(GetCode(type) + number, index, "#", "d")
        {
            for (var i = 0; i < ValueCount; i++)
                Fields.Add(new FieldNullableFloat21());
        }

        /// <summary>
        /// The command code of each kind of profile.
        /// </summary>
        private static string GetCode(ProfileType type)
        {
            switch (type)
            {
                case ProfileType.EnvelopeHigh:
                    return "ENH";
                case ProfileType.EnvelopeLow:
                    return "ENL";
                default:
                    return "ALP";
            }
        }
    }
}
