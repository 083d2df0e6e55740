/*
 * A tree node that also carries the file it relates to, built through the same reflective factory
 * as BaseNode and then given its FileLocation.
 */
using System;
using System.IO;

namespace DalleRex.CommonData
{
    public class BaseFileNode : BaseNode
    {
        public FileInfo FileLocation { get; set; }

        protected BaseFileNode(ObjectType type, String name, BaseNode parent) :
            base(type, name, parent) { }

        /// <summary>
        /// reflectionType must be a BaseFileNode subclass, or the cast throws. The node is already
        /// attached to its parent before FileLocation is set.
        /// </summary>
        protected static BaseFileNode Create(Type reflectionType, String name, BaseNode parent, Boolean isExpanded, FileInfo relatedfile)
        {
            BaseFileNode node = (BaseFileNode)BaseNode.Create(reflectionType, name, parent, isExpanded);
            node.FileLocation = relatedfile;

            return node;
        }
    }
}
