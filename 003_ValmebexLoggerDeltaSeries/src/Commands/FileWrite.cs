using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// Opens a file on the logger's card for writing: "#FWRITE,path". The content follows as raw
    /// bytes (DeltaBaseDevice.WriteFile).
    /// </summary>
    public class FileWrite : DeltaCommand
    {
        public FileWrite(string sendPrefix, string receivePrefix, string filePath)
            : base("FWRITE", sendPrefix, receivePrefix)
        {
            Fields.Add(new FieldString(filePath));
        }

        public FieldString FilePath
        {
            get { return (FieldString)Fields[0]; }
        }

        /// <summary>
        /// The command as it is sent.
        /// </summary>
        public override string ToString()
        {
            return ToString(CommandFormat.StandardOutput);
        }
    }
}
