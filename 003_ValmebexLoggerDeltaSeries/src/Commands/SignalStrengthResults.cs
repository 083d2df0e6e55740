using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// The result of a modem signal strength test, as the logger reports it: the received signal
    /// strength (0 to 31, 99 unknown) and the bit error rate (0 to 7, 99 unknown). The command is
    /// read only.
    /// <br />
    /// Reply: dSSR=&lt;signal strength&gt;,&lt;bit error rate&gt;
    /// </summary>
    public class SignalStrengthResults : DeltaCommand
    {
        /// <summary>
        /// Builds the results with both values unknown.
        /// </summary>
        /// <param name="sendPrefix">The send prefix.</param>
        /// <param name="receivePrefix">The receive prefix.</param>
        public SignalStrengthResults(string sendPrefix, string receivePrefix)
            : base("SSR", sendPrefix, receivePrefix)
        {
            // Signal strength, bit error rate.
            Fields.Add(new FieldInt32(99));
            Fields.Add(new FieldInt32(99));
            IsReadOnly = true;
        }
    }
}
