using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// The FTP server the logger sends its data to, and the login used.
    /// <br />
    /// Syntax: #FTP,&lt;server URL&gt;,&lt;user name&gt;,&lt;password&gt;
    /// </summary>
    public class FTPConfigure : DeltaCommand
    {
        /// <summary>Gets the FTP server URL.</summary>
        public FieldString FTPServerUrl { get { return Fields[0] as FieldString; } }

        /// <summary>Gets the FTP user name.</summary>
        public FieldString Username { get { return Fields[1] as FieldString; } }

        /// <summary>Gets the FTP password.</summary>
        public FieldString Password { get { return Fields[2] as FieldString; } }

        /// <summary>
        /// Builds the command with no server and an empty login.
        /// </summary>
        /// <param name="sendPrefix">The send prefix.</param>
        /// <param name="receivePrefix">The receive prefix.</param>
        public FTPConfigure(string sendPrefix, string receivePrefix)
            : base("FTP", sendPrefix, receivePrefix)
        {
            Fields.Add(new FieldString(string.Empty));
            Fields.Add(new FieldString(string.Empty));
            Fields.Add(new FieldString(string.Empty));
        }
    }

    /// <summary>
    /// How the logger names the files it sends by FTP: the site ID it puts in them.
    /// <br />
    /// Syntax: #FFD,&lt;site ID&gt;
    /// </summary>
    public class FTPFileDetails : DeltaCommand
    {
        /// <summary>Gets the site ID.</summary>
        public FieldString SiteID { get { return Fields[0] as FieldString; } }

        /// <summary>
        /// Builds the command with an empty site ID.
        /// </summary>
        /// <param name="sendPrefix">The send prefix.</param>
        /// <param name="receivePrefix">The receive prefix.</param>
        public FTPFileDetails(string sendPrefix, string receivePrefix)
            : base("FFD", sendPrefix, receivePrefix)
        {
            Fields.Add(new FieldString(string.Empty));
        }
    }
}
