/*
 * Defines the group node; Create builds it through BaseNode.Create and casts the result, giving
 * null on a type mismatch.
 */
namespace DalleRex.CommonData
{
    public class GroupNode : BaseNode
    {
        protected GroupNode(string name, BaseNode parent)
            : base(ObjectType.Group, name, parent)
        {
        }

        public static GroupNode Create(string name, BaseNode parent, bool isExpanded)
        {
            return BaseNode.Create(typeof(GroupNode), name, parent, isExpanded) as GroupNode;
        }
    }
}
