using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// The configuration of one analogue channel: the shared channel settings, then the sensor,
    /// its supply, offsets and the scaling parameters (E0, E1 electrical to P0, P1 engineering).
    /// <br />
    /// Syntax: #AC&lt;n&gt;,&lt;shared settings&gt;,&lt;sensor index&gt;,&lt;sensor type&gt;,&lt;supply power&gt;,
    /// &lt;user offset&gt;,&lt;auto-cal offset&gt;,&lt;E0&gt;,&lt;E1&gt;,&lt;P0&gt;,&lt;P1&gt;
    /// </summary>
    public class AnalogueChannelConfiguration : ChannelConfigCommand
    {
        /// <summary>Gets the index of the sensor profile fitted.</summary>
        public Field<byte> SensorIndex { get { return Fields[CommonFieldCount] as Field<byte>; } }

        /// <summary>Gets the type of the sensor fitted.</summary>
        public Field<byte> SensorType { get { return Fields[CommonFieldCount + 1] as Field<byte>; } }

        /// <summary>Gets whether the logger powers the sensor.</summary>
        public FieldFlag SupplyPower { get { return Fields[CommonFieldCount + 2] as FieldFlag; } }

        /// <summary>Gets the offset the user adds to readings.</summary>
        public FieldFloat UserOffset { get { return Fields[CommonFieldCount + 3] as FieldFloat; } }

        /// <summary>Gets the offset found by the last auto-zero.</summary>
        public FieldFloat AutoCalOffset { get { return Fields[CommonFieldCount + 4] as FieldFloat; } }

        /// <summary>Gets the lower electrical scaling point.</summary>
        public FieldFloat ParameterE0 { get { return Fields[CommonFieldCount + 5] as FieldFloat; } }

        /// <summary>Gets the upper electrical scaling point.</summary>
        public FieldFloat ParameterE1 { get { return Fields[CommonFieldCount + 6] as FieldFloat; } }

        /// <summary>Gets the engineering value at the lower scaling point.</summary>
        public FieldFloat ParameterP0 { get { return Fields[CommonFieldCount + 7] as FieldFloat; } }

        /// <summary>Gets the engineering value at the upper scaling point.</summary>
        public FieldFloat ParameterP1 { get { return Fields[CommonFieldCount + 8] as FieldFloat; } }

        /// <summary>
        /// Builds the configuration of an analogue channel, using the standard prefixes "#" and "d".
        /// </summary>
        /// <param name="channelNumber">The number of the analogue channel.</param>
        public AnalogueChannelConfiguration(int channelNumber)
            : base(channelNumber, "AC" + channelNumber, "#", "d")
        {
            // Add order must match the property indexes above.
            Fields.Add(new Field<byte>());
            Fields.Add(new Field<byte>());
            Fields.Add(new FieldFlag(false));
            for (var i = 0; i < 6; i++)
                Fields.Add(new FieldFloat(0));
        }

        /// <summary>
        /// The channel's data can go in a compressed SMS message unless the channel is the shadow
        /// of another; DeltaConfig also needs it to be the internal transducer. It does not follow
        /// the enable and messaging switches, since losing the ability resets the message types.
        /// </summary>
        public bool CanSMSMessagesCompress()
        {
            return IsShadowChannel.Value != true;
        }
    }
}
