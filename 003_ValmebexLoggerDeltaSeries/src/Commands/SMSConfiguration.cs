using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// The numbers the logger sends its SMS messages to: up to three hosts for data and two for
    /// alarms.
    /// <br />
    /// Syntax: #SMS,&lt;host 1&gt;,&lt;host 2&gt;,&lt;host 3&gt;,&lt;alarm 1&gt;,&lt;alarm 2&gt;
    /// </summary>
    public class SMSConfiguration : DeltaCommand
    {
        /// <summary>Gets the main host number.</summary>
        public FieldString HostNumber1 { get { return Fields[0] as FieldString; } }

        /// <summary>Gets the first additional host number.</summary>
        public FieldString HostNumber2 { get { return Fields[1] as FieldString; } }

        /// <summary>Gets the second additional host number.</summary>
        public FieldString HostNumber3 { get { return Fields[2] as FieldString; } }

        /// <summary>Gets the main alarm number.</summary>
        public FieldString AlarmNumber1 { get { return Fields[3] as FieldString; } }

        /// <summary>Gets the additional alarm number.</summary>
        public FieldString AlarmNumber2 { get { return Fields[4] as FieldString; } }

        /// <summary>
        /// Builds the command with every number empty.
        /// </summary>
        /// <param name="sendPrefix">The send prefix.</param>
        /// <param name="receivePrefix">The receive prefix.</param>
        public SMSConfiguration(string sendPrefix, string receivePrefix)
            : base("SMS", sendPrefix, receivePrefix)
        {
            // Add order must match the property indexes above.
            for (var i = 0; i < 5; i++)
                Fields.Add(new FieldString(string.Empty));
        }
    }
}
