using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// The setup of a control output: whether it is on, how it closes its contact when asked
    /// (0 once, 1 for a time, 2 per quantity) and for how many seconds.
    /// <br />
    /// Syntax: #SCO&lt;n&gt;,&lt;enabled&gt;,&lt;mode&gt;,&lt;duration&gt;
    /// </summary>
    public class SetControlOutput : DeltaCommand
    {
        /// <summary>
        /// Builds the setup of a control output, switched off, using the standard prefixes "#" and
        /// "d".
        /// </summary>
        /// <param name="outputNumber">The number of the control output.</param>
        public SetControlOutput(int outputNumber)
            : base("SCO" + outputNumber, "#", "d")
        {
            // Enabled, mode, duration.
            Fields.Add(new FieldFlag(false));
            Fields.Add(new FieldInt32(0));
            Fields.Add(new FieldInt32(0));
        }
    }

    /// <summary>
    /// The automatic mode of a control output: whether it follows the alarms of a channel, and
    /// which channel (its index text).
    /// <br />
    /// Syntax: #ACO&lt;n&gt;,&lt;enabled&gt;,&lt;channel&gt;
    /// </summary>
    public class AutomaticControlOutput : DeltaCommand
    {
        /// <summary>
        /// Builds the automatic mode of a control output, switched off, using the standard
        /// prefixes "#" and "d".
        /// </summary>
        /// <param name="outputNumber">The number of the control output.</param>
        public AutomaticControlOutput(int outputNumber)
            : base("ACO" + outputNumber, "#", "d")
        {
            // Enabled, channel.
            Fields.Add(new FieldFlag(false));
            Fields.Add(new FieldString(string.Empty));
        }
    }

    /// <summary>
    /// The regular mode of a control output: whether it closes its contact at a regular interval,
    /// and the interval.
    /// <br />
    /// Syntax: #RCO&lt;n&gt;,&lt;enabled&gt;,&lt;interval&gt;
    /// </summary>
    public class RegularControlOutput : DeltaCommand
    {
        /// <summary>Gets the number of the control output.</summary>
        public int Number { get; private set; }

        /// <summary>
        /// Builds the regular mode of a control output, switched off, using the standard prefixes
        /// "#" and "d".
        /// </summary>
        /// <param name="outputNumber">The number of the control output.</param>
        public RegularControlOutput(int outputNumber)
            : base("RCO" + outputNumber, "#", "d")
        {
            Number = outputNumber;
            // Enabled, interval.
            Fields.Add(new FieldFlag(false));
            Fields.Add(new FieldTimeInterval());
        }
    }
}
