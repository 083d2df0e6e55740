using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// How long the logger powers an analogue sensor before it takes a reading.
    /// <br />
    /// Syntax: #ABT,&lt;boost time&gt;
    /// </summary>
    public class AnalogueBoostTime : DeltaCommand
    {
        /// <summary>Gets or sets the boost time, in seconds.</summary>
        public ushort BoostTime
        {
            get { return (Fields[0] as Field<ushort>).Value; }
            set { (Fields[0] as Field<ushort>).Value = value; }
        }

        /// <summary>
        /// Builds the command with no boost time, using the standard prefixes "#" and "d".
        /// </summary>
        public AnalogueBoostTime()
            : base("ABT", "#", "d")
        {
            Fields.Add(new Field<ushort>());
        }
    }
}
