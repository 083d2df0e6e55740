using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// Switches the logger's commissioning mode on or off.
    /// <br />
    /// Syntax: #CM,&lt;on&gt;
    /// </summary>
    public class CommissioningMode : DeltaCommand
    {
        /// <summary>Gets whether commissioning mode is on.</summary>
        public FieldFlag CommisioningModeFlag { get { return Fields[0] as FieldFlag; } }

        /// <summary>
        /// Builds the command with commissioning mode off.
        /// </summary>
        /// <param name="sendPrefix">The send prefix.</param>
        /// <param name="receivePrefix">The receive prefix.</param>
        public CommissioningMode(string sendPrefix, string receivePrefix)
            : base("CM", sendPrefix, receivePrefix)
        {
            Fields.Add(new FieldFlag(false));
        }
    }
}
