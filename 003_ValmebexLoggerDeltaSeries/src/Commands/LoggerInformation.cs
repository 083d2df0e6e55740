using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// The logger information request (#LI): serial number, model, firmware versions and the
    /// channel layout the hardware offers. The logger reports it; it is never written, so the
    /// command is read only.
    /// <br />
    /// Reply: dLI=&lt;serial&gt;,&lt;type&gt;,&lt;application version&gt;,&lt;sensor PIC version&gt;,&lt;has modem&gt;,
    /// &lt;digital channels&gt;,&lt;control outputs&gt;,&lt;pressure rating&gt;,&lt;analogue channels&gt;
    /// </summary>
    public class LoggerInformation : DeltaCommand
    {
        /// <summary>Gets the logger's serial number.</summary>
        public FieldString SerialNumber { get { return Fields[0] as FieldString; } }

        /// <summary>Gets the logger model name.</summary>
        public FieldString LoggerType { get { return Fields[1] as FieldString; } }

        /// <summary>Gets the application (software) version, e.g. "5.22".</summary>
        public FieldString ApplicationVersion { get { return Fields[2] as FieldString; } }

        /// <summary>Gets the sensor PIC (hardware) version.</summary>
        public FieldString SensorPICVersion { get { return Fields[3] as FieldString; } }

        /// <summary>Gets whether the logger has a modem.</summary>
        public FieldFlag HasModem { get { return Fields[4] as FieldFlag; } }

        /// <summary>Gets the number of digital channels.</summary>
        public Field<short> DigitalChannels { get { return Fields[5] as Field<short>; } }

        /// <summary>Gets the number of control outputs.</summary>
        public FieldInt32 ControlOutputCount { get { return Fields[6] as FieldInt32; } }

        /// <summary>Gets the rating of the internal pressure transducer.</summary>
        public FieldInt32 PressureRating { get { return Fields[7] as FieldInt32; } }

        /// <summary>Gets the capability of each analogue channel, in channel order.</summary>
        public FieldAnalogChannelDescriptorList AnalogueChannels { get { return Fields[8] as FieldAnalogChannelDescriptorList; } }

        /// <summary>
        /// Builds the request with empty information.
        /// </summary>
        /// <param name="sendPrefix">The send prefix.</param>
        /// <param name="receivePrefix">The receive prefix.</param>
        public LoggerInformation(string sendPrefix, string receivePrefix)
            : base("LI", sendPrefix, receivePrefix)
        {
            // Add order must match the property indexes above.
            Fields.Add(new FieldString(string.Empty));
            Fields.Add(new FieldString(string.Empty));
            // The version stays null until known: DeltaConfig.UpdateControlOutputs skips a null or
            // empty version.
            Fields.Add(new FieldString(null));
            Fields.Add(new FieldString(string.Empty));
            Fields.Add(new FieldFlag(false));
            Fields.Add(new Field<short>());
            Fields.Add(new FieldInt32(0));
            Fields.Add(new FieldInt32(0));
            Fields.Add(new FieldAnalogChannelDescriptorList());
            IsReadOnly = true;
        }
    }
}
