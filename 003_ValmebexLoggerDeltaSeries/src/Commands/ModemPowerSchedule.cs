using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// When the modem is powered: a transmit window and a receive window, each with start and end
    /// times, active days and an interval, and a standby window. It also selects FTP or SMS
    /// messaging and the order in which stored data is sent.
    /// <br />
    /// Syntax: #MPS,&lt;FTP&gt;,&lt;oldest first&gt;,&lt;transmit start&gt;,&lt;transmit end&gt;,&lt;transmit days&gt;,
    /// &lt;transmit interval&gt;,&lt;receive start&gt;,&lt;receive end&gt;,&lt;receive days&gt;,&lt;receive interval&gt;,
    /// &lt;standby start&gt;,&lt;standby end&gt;,&lt;standby days&gt;
    /// </summary>
    public class ModemPowerSchedule : DeltaCommand
    {
        /// <summary>The number of day flags of a window, Sunday (0) to Saturday (6).</summary>
        private const int DaysInWeek = 7;

        /// <summary>Gets whether data is sent by FTP rather than by SMS.</summary>
        public FieldFlag IsFTPEnabled { get { return Fields[0] as FieldFlag; } }

        /// <summary>Gets whether the oldest stored data is sent first.</summary>
        public FieldFlag OldestDataFirst { get { return Fields[1] as FieldFlag; } }

        /// <summary>Gets the start time of the transmit window.</summary>
        public FieldDateTime TransmitWindowStart { get { return Fields[2] as FieldDateTime; } }

        /// <summary>Gets the end time of the transmit window.</summary>
        public FieldDateTime TransmitWindowEnd { get { return Fields[3] as FieldDateTime; } }

        /// <summary>Gets the days on which the transmit window is active.</summary>
        public FieldMultiFlag TransmitWindowDayFlags { get { return Fields[4] as FieldMultiFlag; } }

        /// <summary>Gets how often data is transmitted within the window.</summary>
        public FieldTimeInterval TransmitInterval { get { return Fields[5] as FieldTimeInterval; } }

        /// <summary>Gets the start time of the receive window.</summary>
        public FieldDateTime RecieveWindowStart { get { return Fields[6] as FieldDateTime; } }

        /// <summary>Gets the end time of the receive window.</summary>
        public FieldDateTime RecieveWindowEnd { get { return Fields[7] as FieldDateTime; } }

        /// <summary>Gets the days on which the receive window is active.</summary>
        public FieldMultiFlag RecieveWindowDayFlags { get { return Fields[8] as FieldMultiFlag; } }

        /// <summary>Gets how often the modem listens within the receive window.</summary>
        public FieldTimeInterval RecieveInterval { get { return Fields[9] as FieldTimeInterval; } }

        /// <summary>Gets the start time of the standby window.</summary>
        public FieldDateTime StandbyWindowStart { get { return Fields[10] as FieldDateTime; } }

        /// <summary>Gets the end time of the standby window.</summary>
        public FieldDateTime StandbyWindowEnd { get { return Fields[11] as FieldDateTime; } }

        /// <summary>Gets the days on which the standby window is active.</summary>
        public FieldMultiFlag StandbyWindowDayFlags { get { return Fields[12] as FieldMultiFlag; } }

        /// <summary>
        /// Builds the schedule with SMS messaging and every window at its defaults.
        /// </summary>
        /// <param name="sendPrefix">The send prefix.</param>
        /// <param name="receivePrefix">The receive prefix.</param>
        public ModemPowerSchedule(string sendPrefix, string receivePrefix)
            : base("MPS", sendPrefix, receivePrefix)
        {
            // Add order must match the property indexes above.
            Fields.Add(new FieldFlag(false));
            Fields.Add(new FieldFlag(false));
            AddWindow(true);
            AddWindow(true);
            AddWindow(false);
        }

        /// <summary>
        /// Adds the start, end and day fields of one window, and its interval when it has one.
        /// </summary>
        private void AddWindow(bool hasInterval)
        {
            Fields.Add(new FieldDateTime(FieldDateTime.DisplayType.TimeHourMinuteLeadingZero));
            Fields.Add(new FieldDateTime(FieldDateTime.DisplayType.TimeHourMinuteLeadingZero));
            Fields.Add(new FieldMultiFlag(DaysInWeek));
            if (hasInterval)
                Fields.Add(new FieldTimeInterval());
        }
    }
}
