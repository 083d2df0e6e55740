using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// The configuration of the RS485 Doppler sensor channel: the shared channel settings, then
    /// the sensor type and where the depth comes from.
    /// <br />
    /// Syntax: #DSC&lt;n&gt;,&lt;shared settings&gt;,&lt;sensor type&gt;,&lt;depth from channel&gt;,&lt;depth channel&gt;
    /// </summary>
    public class DopplerSensorCommand : ChannelConfigCommand
    {
        /// <summary>Gets the type of the Doppler sensor fitted.</summary>
        public FieldInt32 SensorType { get { return Fields[CommonFieldCount] as FieldInt32; } }

        /// <summary>Gets whether the depth is taken from another data channel rather than the sensor.</summary>
        public FieldFlag DepthSourceFlag { get { return Fields[CommonFieldCount + 1] as FieldFlag; } }

        /// <summary>Gets the data channel the depth is taken from when DepthSourceFlag is set.</summary>
        public FieldInt32 DepthDataChannel { get { return Fields[CommonFieldCount + 2] as FieldInt32; } }

        /// <summary>
        /// Builds the configuration of a Doppler sensor channel.
        /// </summary>
        /// <param name="channelNumber">The number of the serial channel.</param>
        /// <param name="sendPrefix">The send prefix.</param>
        /// <param name="receivePrefix">The receive prefix.</param>
        public DopplerSensorCommand(int channelNumber, string sendPrefix, string receivePrefix)
            : base(channelNumber, "DSC" + channelNumber, sendPrefix, receivePrefix)
        {
            // Add order must match the property indexes above.
            Fields.Add(new FieldInt32(0));
            Fields.Add(new FieldFlag(false));
            Fields.Add(new FieldInt32(0));
        }
    }

    /// <summary>
    /// Base of the commands of the measurements of the Doppler sensor (depth, flow, temperature
    /// and velocity). It holds the settings each measurement has, as its first fields, in the
    /// order of the properties below.
    /// </summary>
    public abstract class DopplerBaseCommand : DeltaCommand
    {
        /// <summary>The number of fields this base adds, so the index of a subclass's first field.</summary>
        protected const int CommonFieldCount = 5;

        /// <summary>Gets whether the measurement is logged.</summary>
        public FieldFlag LoggingEnable { get { return Fields[0] as FieldFlag; } }

        /// <summary>Gets whether the measurement is sent in messages.</summary>
        public FieldFlag MessagingEnabled { get { return Fields[1] as FieldFlag; } }

        /// <summary>Gets the type of SMS message the measurement is sent in.</summary>
        public Field<MessageTypeCode> SMSMessageType { get { return Fields[2] as Field<MessageTypeCode>; } }

        /// <summary>Gets what the measurement is (its logging function).</summary>
        public FieldLoggingFunctionEnum ChannelDescriptionEnum { get { return Fields[3] as FieldLoggingFunctionEnum; } }

        /// <summary>Gets the units the measurement is logged in.</summary>
        public FieldUnits UnitsEnum { get { return Fields[4] as FieldUnits; } }

        /// <summary>
        /// Builds the command with the measurement neither logged nor sent, using the standard
        /// prefixes "#" and "d".
        /// </summary>
        /// <param name="commandPrefix">The command prefix of the measurement.</param>
        protected DopplerBaseCommand(string commandPrefix)
            : base(commandPrefix, "#", "d")
        {
            // Add order must match the property indexes above.
            Fields.Add(new FieldFlag(false));
            Fields.Add(new FieldFlag(false));
            Fields.Add(new Field<MessageTypeCode>());
            Fields.Add(new FieldLoggingFunctionEnum());
            Fields.Add(new FieldUnits());
        }
    }

    /// <summary>
    /// The depth measured by the Doppler sensor.
    /// <br />
    /// Syntax: #DDP,&lt;measurement settings&gt;,&lt;CAL&gt;
    /// </summary>
    public class DopplerDepthCommand : DopplerBaseCommand
    {
        /// <summary>Gets the calibration factor of the depth.</summary>
        public FieldFloat CAL { get { return Fields[CommonFieldCount] as FieldFloat; } }

        /// <summary>
        /// Builds the depth command with a calibration factor of 1.
        /// </summary>
        public DopplerDepthCommand()
            : base("DDP")
        {
            Fields.Add(new FieldFloat(1));
        }
    }

    /// <summary>
    /// The flow worked out by the Doppler sensor from velocity and pipe area.
    /// <br />
    /// Syntax: #DFL,&lt;measurement settings&gt;,&lt;pipe area source&gt;,&lt;pipe diameter&gt;,&lt;sensor offset&gt;,&lt;CAL&gt;
    /// </summary>
    public class DopplerFlowCommand : DopplerBaseCommand
    {
        /// <summary>Gets where the pipe area is taken from.</summary>
        public FieldInt32 PipeAreaSource { get { return Fields[CommonFieldCount] as FieldInt32; } }

        /// <summary>Gets the pipe diameter.</summary>
        public FieldFloat PipeDiameter { get { return Fields[CommonFieldCount + 1] as FieldFloat; } }

        /// <summary>Gets the height of the sensor above the pipe invert.</summary>
        public FieldFloat SensorOffset { get { return Fields[CommonFieldCount + 2] as FieldFloat; } }

        /// <summary>Gets the calibration factor of the flow.</summary>
        public FieldFloat CAL { get { return Fields[CommonFieldCount + 3] as FieldFloat; } }

        /// <summary>
        /// Builds the flow command with no pipe and a calibration factor of 1.
        /// </summary>
        public DopplerFlowCommand()
            : base("DFL")
        {
            // Add order must match the property indexes above.
            Fields.Add(new FieldInt32(0));
            Fields.Add(new FieldFloat(0));
            Fields.Add(new FieldFloat(0));
            Fields.Add(new FieldFloat(1));
        }
    }

    /// <summary>
    /// The water temperature measured by the Doppler sensor.
    /// <br />
    /// Syntax: #DTM,&lt;measurement settings&gt;
    /// </summary>
    public class DopplerTemperatureCommand : DopplerBaseCommand
    {
        /// <summary>
        /// Builds the temperature command.
        /// </summary>
        public DopplerTemperatureCommand()
            : base("DTM")
        {
        }
    }

    /// <summary>
    /// The velocity measured by the Doppler sensor.
    /// <br />
    /// Syntax: #DVL,&lt;measurement settings&gt;,&lt;CAL&gt;
    /// </summary>
    public class DopplerVelocityCommand : DopplerBaseCommand
    {
        /// <summary>Gets the calibration factor of the velocity.</summary>
        public FieldFloat CAL { get { return Fields[CommonFieldCount] as FieldFloat; } }

        /// <summary>
        /// Builds the velocity command with a calibration factor of 1.
        /// </summary>
        public DopplerVelocityCommand()
            : base("DVL")
        {
            Fields.Add(new FieldFloat(1));
        }
    }
}
