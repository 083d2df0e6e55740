using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// The alarm settings of a channel: thresholds, deadband, debounce, the enable and clear masks
    /// of the high and low alarms, and whether the alarm profile is used.
    /// <br />
    /// Syntax: #ALF&lt;index&gt;,&lt;enabled&gt;,&lt;sample interval&gt;,&lt;high&gt;,&lt;low&gt;,&lt;deadband&gt;,&lt;debounce&gt;,
    /// &lt;high enable mask&gt;,&lt;high clear mask&gt;,&lt;low enable mask&gt;,&lt;low clear mask&gt;,&lt;profile alarm&gt;,
    /// &lt;profile width&gt;,&lt;profile width flag&gt;
    /// </summary>
    public class AlarmFunction : ChannelIndexCommand
    {
        /// <summary>Gets whether the alarm is enabled.</summary>
        public FieldFlag Enabled { get { return Fields[0] as FieldFlag; } }

        /// <summary>Gets how often the alarm is checked.</summary>
        public FieldTimeInterval SampleInterval { get { return Fields[1] as FieldTimeInterval; } }

        /// <summary>Gets the high alarm threshold.</summary>
        public FieldFloat HighThreshold { get { return Fields[2] as FieldFloat; } }

        /// <summary>Gets the low alarm threshold.</summary>
        public FieldFloat LowThreshold { get { return Fields[3] as FieldFloat; } }

        /// <summary>Gets how far back past a threshold a value must go to clear the alarm.</summary>
        public FieldFloat Deadband { get { return Fields[4] as FieldFloat; } }

        /// <summary>Gets how many checks in a row a value must be past a threshold to raise the alarm.</summary>
        public FieldInt32 DebounceDelay { get { return Fields[5] as FieldInt32; } }

        /// <summary>Gets what entering the high alarm does (message, control output...), as bits.</summary>
        public FieldInt32 HighAlarmEnableMask { get { return Fields[6] as FieldInt32; } }

        /// <summary>Gets what clearing the high alarm does, as bits.</summary>
        public FieldInt32 HighAlarmClearMask { get { return Fields[7] as FieldInt32; } }

        /// <summary>Gets what entering the low alarm does, as bits.</summary>
        public FieldInt32 LowAlarmEnableMask { get { return Fields[8] as FieldInt32; } }

        /// <summary>Gets what clearing the low alarm does, as bits.</summary>
        public FieldInt32 LowAlarmClearMask { get { return Fields[9] as FieldInt32; } }

        /// <summary>Gets whether the thresholds come from the alarm profile.</summary>
        public FieldFlag ProfileAlarmFlag { get { return Fields[10] as FieldFlag; } }

        /// <summary>Gets the width of the band around the profile.</summary>
        public FieldFloat ProfileAlarmWidth { get { return Fields[11] as FieldFloat; } }

        /// <summary>Gets whether the band around the profile is used.</summary>
        public FieldFlag ProfileWidthFlag { get { return Fields[12] as FieldFlag; } }

        /// <summary>
        /// Builds the alarm settings of a channel, disabled, using the standard prefixes "#" and "d".
        /// </summary>
        /// <param name="index">The channel the alarm belongs to.</param>
        public AlarmFunction(ChannelIndex index)
            : base("ALF", index, "#", "d")
        {
            // Add order must match the property indexes above.
            Fields.Add(new FieldFlag(false));
            Fields.Add(new FieldTimeInterval());
            Fields.Add(new FieldFloat(0));
            Fields.Add(new FieldFloat(0));
            Fields.Add(new FieldFloat(0));
            Fields.Add(new FieldInt32(0));
            for (var i = 0; i < 4; i++)
                Fields.Add(new FieldInt32(0));
            Fields.Add(new FieldFlag(false));
            Fields.Add(new FieldFloat(0));
            Fields.Add(new FieldFlag(false));
        }
    }
}
