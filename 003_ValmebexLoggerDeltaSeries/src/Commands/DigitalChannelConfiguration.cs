using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// The configuration of one digital (pulse and event) channel: the shared channel settings,
    /// then the sensor type, power options, minimum periods, the pulse calibration of sub channels
    /// A and B, the rate logging and the flash-fire periods.
    /// <br />
    /// Syntax: #DC&lt;n&gt;,&lt;shared settings&gt;,&lt;sensor type&gt;,&lt;sensor index&gt;,&lt;continuous power&gt;,
    /// &lt;voltage doubler&gt;,&lt;combine counts&gt;,&lt;event log minimum&gt;,&lt;pulse timing minimum&gt;,
    /// &lt;FCAL A&gt;,&lt;FCAL B&gt;,&lt;rate logging&gt;,&lt;flash-fire width&gt;,&lt;flash-fire 0&gt;,...,&lt;flash-fire 7&gt;
    /// </summary>
    public class DigitalChannelConfiguration : ChannelConfigCommand
    {
        /// <summary>The number of flash-fire periods.</summary>
        private const int FlashFireCount = 8;

        /// <summary>Gets the sensor and event types of the channel.</summary>
        public FieldDigitalType SensorType { get { return Fields[CommonFieldCount] as FieldDigitalType; } }

        /// <summary>Gets the index of the sensor profile fitted.</summary>
        public Field<byte> SensorIndex { get { return Fields[CommonFieldCount + 1] as Field<byte>; } }

        /// <summary>Gets whether the sensor is powered all the time.</summary>
        public FieldFlag ContinuousPower { get { return Fields[CommonFieldCount + 2] as FieldFlag; } }

        /// <summary>Gets whether the sensor supply voltage is doubled.</summary>
        public FieldFlag VoltageDoubler { get { return Fields[CommonFieldCount + 3] as FieldFlag; } }

        /// <summary>Gets whether the pulse counts of sub channels A and B are added together.</summary>
        public FieldFlag CombinePulseCounts { get { return Fields[CommonFieldCount + 4] as FieldFlag; } }

        /// <summary>Gets the shortest period, in seconds, between two logged events.</summary>
        public FieldInt32 EventLogMinimumPeriod { get { return Fields[CommonFieldCount + 5] as FieldInt32; } }

        /// <summary>Gets the shortest period, in seconds, over which pulse intervals are timed.</summary>
        public FieldInt32 PulseIntervalTimingMinimumPeriod { get { return Fields[CommonFieldCount + 6] as FieldInt32; } }

        /// <summary>Gets the volume per pulse of sub channel A.</summary>
        public FieldFloat FCALA { get { return Fields[CommonFieldCount + 7] as FieldFloat; } }

        /// <summary>Gets the volume per pulse of sub channel B.</summary>
        public FieldFloat FCALB { get { return Fields[CommonFieldCount + 8] as FieldFloat; } }

        /// <summary>Gets the time base of the logged rate.</summary>
        public Field<RateLoggingEnum> RateLoggingEnum { get { return Fields[CommonFieldCount + 9] as Field<RateLoggingEnum>; } }

        /// <summary>Gets the width of a flash-fire pulse.</summary>
        public FieldInt32 FlashFireWidth { get { return Fields[CommonFieldCount + 10] as FieldInt32; } }

        /// <summary>Gets flash-fire period 0.</summary>
        public FieldInt32 FlashFire0 { get { return FlashFire(0); } }

        /// <summary>Gets flash-fire period 1.</summary>
        public FieldInt32 FlashFire1 { get { return FlashFire(1); } }

        /// <summary>Gets flash-fire period 2.</summary>
        public FieldInt32 FlashFire2 { get { return FlashFire(2); } }

        /// <summary>Gets flash-fire period 3.</summary>
        public FieldInt32 FlashFire3 { get { return FlashFire(3); } }

        /// <summary>Gets flash-fire period 4.</summary>
        public FieldInt32 FlashFire4 { get { return FlashFire(4); } }

        /// <summary>Gets flash-fire period 5.</summary>
        public FieldInt32 FlashFire5 { get { return FlashFire(5); } }

        /// <summary>Gets flash-fire period 6.</summary>
        public FieldInt32 FlashFire6 { get { return FlashFire(6); } }

        /// <summary>Gets flash-fire period 7.</summary>
        public FieldInt32 FlashFire7 { get { return FlashFire(7); } }

        /// <summary>
        /// Builds the configuration of a digital channel.
        /// </summary>
        /// <param name="channelNumber">The number of the digital channel.</param>
        /// <param name="sendPrefix">The send prefix.</param>
        /// <param name="receivePrefix">The receive prefix.</param>
        public DigitalChannelConfiguration(int channelNumber, string sendPrefix, string receivePrefix)
            : base(channelNumber, "DC" + channelNumber, sendPrefix, receivePrefix)
        {
            // Add order must match the property indexes above.
            Fields.Add(new FieldDigitalType());
            Fields.Add(new Field<byte>());
            Fields.Add(new FieldFlag(false));
            Fields.Add(new FieldFlag(false));
            Fields.Add(new FieldFlag(false));
            Fields.Add(new FieldInt32(0));
            Fields.Add(new FieldInt32(0));
            // One unit per pulse until calibrated, like every calibration factor.
            Fields.Add(new FieldFloat(1));
            Fields.Add(new FieldFloat(1));
            Fields.Add(new Field<RateLoggingEnum>());
            Fields.Add(new FieldInt32(0));
            for (var i = 0; i < FlashFireCount; i++)
                Fields.Add(new FieldInt32(0));
        }

        /// <summary>
        /// The channel's data can go in a compressed SMS message when it is not the shadow of
        /// another channel and a pulse sensor is set. It does not follow the enable and messaging
        /// switches, since losing the ability resets the message types.
        /// </summary>
        public bool CanSMSMessagesCompress()
        {
            return IsShadowChannel.Value != true && SensorType.DigitalSensorType != DigitalSensorType.Disabled;
        }

        /// <summary>
        /// The flash-fire periods follow the width field.
        /// </summary>
        private FieldInt32 FlashFire(int period)
        {
            return Fields[CommonFieldCount + 11 + period] as FieldInt32;
        }
    }
}
