using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.Commands
{
    /// <summary>
    /// The logger's error reply, "dERR=LI,6": the prefix of the command that failed and the code
    /// of the error.
    /// </summary>
    public class Error : DeltaCommand
    {
        public Error(string sendPrefix, string receivePrefix)
            : base("ERR", sendPrefix, receivePrefix)
        {
            Fields.Add(new FieldString());
            Fields.Add(new Field<ErrorCode>());
        }

        public FieldString ErrorPrefix
        {
            get { return (FieldString)Fields[0]; }
        }

        public Field<ErrorCode> ErrorType
        {
            get { return (Field<ErrorCode>)Fields[1]; }
        }
    }
}
