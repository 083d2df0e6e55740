using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// Additional logger settings: the units the pulse calibration (FCAL) of digital channels 1
    /// and 2 is given in.
    /// <br />
    /// Syntax: #EXT,&lt;digital 1 FCAL units&gt;,&lt;digital 2 FCAL units&gt;
    /// </summary>
    public class Extras : DeltaCommand
    {
        /// <summary>Gets the FCAL units of digital channel 1.</summary>
        public FieldUnits Digital1FCALUnits { get { return Fields[0] as FieldUnits; } }

        /// <summary>Gets the FCAL units of digital channel 2.</summary>
        public FieldUnits Digital2FCALUnits { get { return Fields[1] as FieldUnits; } }

        /// <summary>
        /// Builds the command with default units.
        /// </summary>
        /// <param name="sendPrefix">The send prefix.</param>
        /// <param name="receivePrefix">The receive prefix.</param>
        public Extras(string sendPrefix, string receivePrefix)
            : base("EXT", sendPrefix, receivePrefix)
        {
            Fields.Add(new FieldUnits());
            Fields.Add(new FieldUnits());
        }
    }
}
