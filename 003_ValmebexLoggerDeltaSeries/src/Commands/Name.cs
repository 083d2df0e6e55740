using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// The site name held by the logger.
    /// <br />
    /// Syntax: #NAME,&lt;site name&gt;
    /// </summary>
    public class Name : DeltaCommand
    {
        /// <summary>Gets the site name.</summary>
        public FieldString SiteName { get { return Fields[0] as FieldString; } }

        /// <summary>
        /// Builds the command with an empty site name.
        /// </summary>
        /// <param name="sendPrefix">The send prefix.</param>
        /// <param name="receivePrefix">The receive prefix.</param>
        public Name(string sendPrefix, string receivePrefix)
            : base("NAME", sendPrefix, receivePrefix)
        {
            Fields.Add(new FieldString(string.Empty));
        }
    }

    /// <summary>
    /// The logger's own phone number (the number of its modem's SIM).
    /// <br />
    /// Syntax: #HB,&lt;phone number&gt;
    /// </summary>
    public class HostBlock : DeltaCommand
    {
        /// <summary>Gets the logger's phone number.</summary>
        public FieldString PhoneNumber { get { return Fields[0] as FieldString; } }

        /// <summary>
        /// Builds the command with an empty phone number.
        /// </summary>
        /// <param name="sendPrefix">The send prefix.</param>
        /// <param name="receivePrefix">The receive prefix.</param>
        public HostBlock(string sendPrefix, string receivePrefix)
            : base("HB", sendPrefix, receivePrefix)
        {
            Fields.Add(new FieldString(string.Empty));
        }
    }
}
