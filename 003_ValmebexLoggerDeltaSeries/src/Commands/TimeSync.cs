using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// How the logger keeps its clock in step with the network time.
    /// <br />
    /// Syntax: #TS,&lt;sync&gt;,&lt;ignore DST&gt;,&lt;days between syncs&gt;,&lt;adjustment threshold&gt;
    /// </summary>
    public class TimeSync : DeltaCommand
    {
        /// <summary>Gets whether the clock is synchronised.</summary>
        public FieldFlag DoSync { get { return Fields[0] as FieldFlag; } }

        /// <summary>Gets whether daylight saving changes are ignored.</summary>
        public FieldFlag IgnoreDST { get { return Fields[1] as FieldFlag; } }

        /// <summary>Gets the number of days between synchronisations.</summary>
        public FieldInt32 DaysBetweenSync { get { return Fields[2] as FieldInt32; } }

        /// <summary>Gets the smallest clock difference, in seconds, that is corrected.</summary>
        public FieldInt32 AdjustmentThreshold { get { return Fields[3] as FieldInt32; } }

        /// <summary>
        /// Builds the command with synchronisation off.
        /// </summary>
        /// <param name="sendPrefix">The send prefix.</param>
        /// <param name="receivePrefix">The receive prefix.</param>
        public TimeSync(string sendPrefix, string receivePrefix)
            : base("TS", sendPrefix, receivePrefix)
        {
            Fields.Add(new FieldFlag(false));
            Fields.Add(new FieldFlag(false));
            Fields.Add(new FieldInt32(0));
            Fields.Add(new FieldInt32(0));
        }
    }
}
