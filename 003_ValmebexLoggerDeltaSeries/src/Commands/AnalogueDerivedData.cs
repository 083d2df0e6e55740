using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// Switches on or off the derived data of an analogue channel: the flow the logger works out
    /// from the depth with the channel's .ADD table (ADDFileCommand).
    /// <br />
    /// Syntax: #ADD&lt;n&gt;,&lt;enabled&gt;
    /// </summary>
    public class AnalogueDerivedData : DeltaCommand
    {
        /// <summary>Gets whether the derived data is worked out.</summary>
        public FieldFlag DerivedDataCalculationEnabled { get { return Fields[0] as FieldFlag; } }

        /// <summary>
        /// Builds the command of an analogue channel with the calculation off, using the standard
        /// prefixes "#" and "d".
        /// </summary>
        /// <param name="channelNumber">The number of the analogue channel.</param>
        public AnalogueDerivedData(int channelNumber)
            : base("ADD" + channelNumber, "#", "d")
        {
            Fields.Add(new FieldFlag(false));
        }
    }
}
