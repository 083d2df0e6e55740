/*
 * Defines the file-backed logged data node; Create builds it through BaseFileNode.Create.
 */
namespace DalleRex.CommonData
{
    public class LoggedDataNode : BaseFileNode
    {
        protected LoggedDataNode(string name, BaseNode parent)
            : base(ObjectType.LoggedData, name, parent)
        {
        }

        public static LoggedDataNode Create(string name, BaseNode parent, bool isExpanded, System.IO.FileInfo relatedfile)
        {
            // The as cast yields null, not an exception, if the factory returns another type.
            return BaseFileNode.Create(typeof(LoggedDataNode), name, parent, isExpanded, relatedfile) as LoggedDataNode;
        }
    }
}
