using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// Deletes a file from the logger's card: "#FDEL,path".
    /// </summary>
    public class FileDelete : DeltaCommand
    {
        public FileDelete(string sendPrefix, string receivePrefix)
            : base("FDEL", sendPrefix, receivePrefix)
        {
            Fields.Add(new FieldString());
        }

        public FieldString FilePath
        {
            get { return (FieldString)Fields[0]; }
        }
    }
}
