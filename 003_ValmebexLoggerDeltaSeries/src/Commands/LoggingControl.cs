using System;
using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// When the logger logs: the start and end dates and times, and the free memory below which it
    /// purges old data.
    /// <br />
    /// Syntax: #LC,&lt;start date&gt;,&lt;start time&gt;,&lt;end date&gt;,&lt;end time&gt;,&lt;minimum bytes&gt;
    /// </summary>
    public class LoggingControl : DeltaCommand
    {
        /// <summary>Gets the date logging starts.</summary>
        public FieldDateTime StartDate { get { return Fields[0] as FieldDateTime; } }

        /// <summary>Gets the time of day logging starts.</summary>
        public FieldDateTime StartTime { get { return Fields[1] as FieldDateTime; } }

        /// <summary>Gets the date logging ends.</summary>
        public FieldDateTime EndDate { get { return Fields[2] as FieldDateTime; } }

        /// <summary>Gets the time of day logging ends.</summary>
        public FieldDateTime EndTime { get { return Fields[3] as FieldDateTime; } }

        /// <summary>Gets the free memory, in bytes, below which old data is purged.</summary>
        public FieldUInt32 MinBytesBeforePurge { get { return Fields[4] as FieldUInt32; } }

        /// <summary>Gets the moment logging starts: the start date at the start time.</summary>
        public DateTime LoggingStart { get { return StartDate.Value.Date + StartTime.Value.TimeOfDay; } }

        /// <summary>Gets the moment logging ends: the end date at the end time.</summary>
        public DateTime LoggingEnd { get { return EndDate.Value.Date + EndTime.Value.TimeOfDay; } }

        /// <summary>
        /// Builds the command with every value at its default.
        /// </summary>
        /// <param name="sendPrefix">The send prefix.</param>
        /// <param name="receivePrefix">The receive prefix.</param>
        public LoggingControl(string sendPrefix, string receivePrefix)
            : base("LC", sendPrefix, receivePrefix)
        {
            // Add order must match the property indexes above.
            Fields.Add(new FieldDateTime(FieldDateTime.DisplayType.DateEuropean));
            Fields.Add(new FieldDateTime(FieldDateTime.DisplayType.TimeHourMinuteLeadingZero));
            Fields.Add(new FieldDateTime(FieldDateTime.DisplayType.DateEuropean));
            Fields.Add(new FieldDateTime(FieldDateTime.DisplayType.TimeHourMinuteLeadingZero));
            Fields.Add(new FieldUInt32(0));
        }
    }
}
