/*
 * Defines a file-backed event data node; Create builds it through BaseFileNode.Create.
 */
using System.IO;

namespace DalleRex.CommonData
{
    public class EventNode : BaseFileNode
    {
        protected EventNode(string name, BaseNode parent)
            : base(ObjectType.EventData, name, parent)
        {
        }

        public static EventNode Create(string name, BaseNode parent, bool isExpanded, FileInfo relatedfile)
        {
            // The as cast gives null rather than throwing if the factory returns another type.
            return BaseFileNode.Create(typeof(EventNode), name, parent, isExpanded, relatedfile) as EventNode;
        }
    }
}
