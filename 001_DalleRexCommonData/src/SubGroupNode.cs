/*
 * Defines the subgroup node; Create builds it through BaseNode.Create and casts the result, giving
 * null if the factory returns another type.
 */
namespace DalleRex.CommonData
{
    public class SubGroupNode : BaseNode
    {
        protected SubGroupNode(string name, BaseNode parent)
            : base(ObjectType.SubGroup, name, parent)
        {
        }

        public static SubGroupNode Create(string name, BaseNode parent, bool isExpanded)
        {
            return BaseNode.Create(typeof(SubGroupNode), name, parent, isExpanded) as SubGroupNode;
        }
    }
}
