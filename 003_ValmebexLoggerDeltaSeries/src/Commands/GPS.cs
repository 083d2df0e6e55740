using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// The position the logger's GPS receiver reports. The command is read only.
    /// <br />
    /// Reply: dGPS=&lt;latitude&gt;,&lt;longitude&gt;
    /// </summary>
    public class GPS : DeltaCommand
    {
        /// <summary>
        /// Builds the command with no position.
        /// </summary>
        /// <param name="sendPrefix">The send prefix.</param>
        /// <param name="receivePrefix">The receive prefix.</param>
        public GPS(string sendPrefix, string receivePrefix)
            : base("GPS", sendPrefix, receivePrefix)
        {
            // Latitude then longitude, as the receiver writes them.
            Fields.Add(new FieldString(string.Empty));
            Fields.Add(new FieldString(string.Empty));
            IsReadOnly = true;
        }
    }
}
