using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// The flow rate of each of the two pumps of a pumping station, used to turn pump running time
    /// into volume. DeltaConfig drops it when a serial channel is fitted.
    /// <br />
    /// Syntax: #PFR,&lt;pump 1 rate&gt;,&lt;pump 2 rate&gt;
    /// </summary>
    public class PumpFlowRates : DeltaCommand
    {
        /// <summary>
        /// Builds the command with both rates zero, using the standard prefixes "#" and "d".
        /// </summary>
        public PumpFlowRates()
            : base("PFR", "#", "d")
        {
            // Pump 1 then pump 2.
            Fields.Add(new FieldFloat(0));
            Fields.Add(new FieldFloat(0));
        }
    }

    /// <summary>
    /// The running time the logger has counted for each of the two pumps. The logger reports it,
    /// so the command is read only. DeltaConfig drops it when a serial channel is fitted.
    /// <br />
    /// Reply: dPRT=&lt;pump 1 seconds&gt;,&lt;pump 2 seconds&gt;
    /// </summary>
    public class PumpRunningTime : DeltaCommand
    {
        /// <summary>
        /// Builds the command with both times zero, using the standard prefixes "#" and "d".
        /// </summary>
        public PumpRunningTime()
            : base("PRT", "#", "d")
        {
            // Pump 1 then pump 2.
            Fields.Add(new FieldUInt32(0));
            Fields.Add(new FieldUInt32(0));
            IsReadOnly = true;
        }
    }
}
