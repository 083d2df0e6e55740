using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// Makes the logger zero an analogue channel; the reply carries the offset it found. The
    /// offset is only read, so the command is read only and is sent as the request #ACAL&lt;n&gt;.
    /// <br />
    /// Reply: dACAL&lt;n&gt;=&lt;offset&gt;
    /// </summary>
    public class AutoCal : DeltaCommand
    {
        /// <summary>Gets the offset found by the auto-zero.</summary>
        public FieldFloat AutoCalOffset { get { return Fields[0] as FieldFloat; } }

        /// <summary>
        /// Builds the auto-zero command of an analogue channel, using the standard prefixes "#"
        /// and "d".
        /// </summary>
        /// <param name="channelNumber">The number of the analogue channel.</param>
        public AutoCal(int channelNumber)
            : base("ACAL" + channelNumber, "#", "d")
        {
            Fields.Add(new FieldFloat(0));
            IsReadOnly = true;
        }
    }
}
