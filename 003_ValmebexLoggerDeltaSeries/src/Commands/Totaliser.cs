using Valmebex.Logger.DeltaSeries.Additions;
using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// The two totalisers (sub channels A and B) of a digital channel: for each, the whole and
    /// fractional parts of the count, the calibration (volume per pulse, in the totaliser's
    /// units) and the volume units.
    /// <br />
    /// Syntax: #TOT&lt;n&gt;,&lt;value A&gt;,&lt;fraction A&gt;,&lt;TCAL A&gt;,&lt;units A&gt;,&lt;value B&gt;,&lt;fraction B&gt;,&lt;TCAL B&gt;,&lt;units B&gt;
    /// </summary>
    public class Totaliser : DeltaCommand
    {
        /// <summary>Gets the whole part of totaliser A.</summary>
        public FieldUInt32 CurrentValueA { get { return Fields[0] as FieldUInt32; } }

        /// <summary>Gets the fractional part of totaliser A.</summary>
        public FieldFloat FractionalA { get { return Fields[1] as FieldFloat; } }

        /// <summary>Gets the volume per pulse of totaliser A.</summary>
        public FieldFloat TCALA { get { return Fields[2] as FieldFloat; } }

        /// <summary>Gets the volume units of totaliser A.</summary>
        public Field<TotaliserUnits.TotaliserUnit> VolumeUnitsA { get { return Fields[3] as Field<TotaliserUnits.TotaliserUnit>; } }

        /// <summary>Gets the whole part of totaliser B.</summary>
        public FieldUInt32 CurrentValueB { get { return Fields[4] as FieldUInt32; } }

        /// <summary>Gets the fractional part of totaliser B.</summary>
        public FieldFloat FractionalB { get { return Fields[5] as FieldFloat; } }

        /// <summary>Gets the volume per pulse of totaliser B.</summary>
        public FieldFloat TCALB { get { return Fields[6] as FieldFloat; } }

        /// <summary>Gets the volume units of totaliser B.</summary>
        public Field<TotaliserUnits.TotaliserUnit> VolumeUnitsB { get { return Fields[7] as Field<TotaliserUnits.TotaliserUnit>; } }

        /// <summary>
        /// Builds the totalisers of a digital channel at zero, counting litres, using the standard
        /// prefixes "#" and "d".
        /// </summary>
        /// <param name="channelNumber">The number of the digital channel.</param>
        public Totaliser(int channelNumber)
            : base("TOT" + channelNumber, "#", "d")
        {
            // Add order must match the property indexes above: totaliser A, then B.
            for (var i = 0; i < 2; i++)
            {
                Fields.Add(new FieldUInt32(0));
                Fields.Add(new FieldFloat(0));
                Fields.Add(new FieldFloat(1));
                Fields.Add(new Field<TotaliserUnits.TotaliserUnit>(TotaliserUnits.GetUnitFromIndex(0)));
            }
        }
    }
}
