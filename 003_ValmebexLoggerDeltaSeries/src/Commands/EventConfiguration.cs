using DalleRex.CommonData;
using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// What an event on a digital sub channel means: its type, the value each event counts for and
    /// the input level that is active.
    /// <br />
    /// Syntax: #EVC&lt;index&gt;,&lt;event type&gt;,&lt;value&gt;,&lt;active on high&gt;
    /// </summary>
    public class EventConfiguration : ChannelIndexCommand
    {
        /// <summary>Gets the type of the event data block (alarm, pump, rain gauge...).</summary>
        public Field<EventDataBlockTypes> EventType { get { return Fields[0] as Field<EventDataBlockTypes>; } }

        /// <summary>Gets the value each event counts for, e.g. the rainfall of one tip.</summary>
        public FieldFloat EventValue { get { return Fields[1] as FieldFloat; } }

        /// <summary>Gets whether the event is active when the input is high.</summary>
        public FieldFlag IsActiveOnHigh { get { return Fields[2] as FieldFlag; } }

        /// <summary>
        /// Builds the event configuration of a sub channel, using the standard prefixes "#" and "d".
        /// </summary>
        /// <param name="index">The sub channel configured.</param>
        public EventConfiguration(ChannelIndex index)
            : base("EVC", index, "#", "d")
        {
            // Add order must match the property indexes above.
            Fields.Add(new Field<EventDataBlockTypes>());
            Fields.Add(new FieldFloat(0));
            Fields.Add(new FieldFlag(false));
        }
    }
}
