/*
 * Nodes of a simple tree, each with a type, name, parent and private child list. Nodes are made
 * through Create, which builds the concrete subclass by reflection and adds it to its parent.
 * Equality and hashing both rest on ToString, name followed by type, so AddChild, RemoveChild and
 * ChildExists all treat two nodes with the same name and type as the same node.
 */
using System;
using System.Collections.Generic;

namespace DalleRex.CommonData
{
    public class BaseNode
    {
        #region Properties
        public ObjectType Type { get; private set; }
        public String Name { get; private set; }
        public BaseNode Parent { get; private set; }
        /// <summary>
        /// Private, so it can only be changed through AddChild and RemoveChild, which keep it free
        /// of equal duplicates.
        /// </summary>
        private List<BaseNode> Children { get; set; }
        public bool IsExpanded { get; private set; }
        #endregion Properties

        protected BaseNode(ObjectType type, String name, BaseNode parent)
        {
            this.Type = type;
            this.Name = name;
            this.Parent = parent;
            this.Children = new List<BaseNode>();
            this.IsExpanded = false;
        }

        /// <summary>
        /// Creates the node collapsed.
        /// </summary>
        protected static BaseNode Create(Type reflectionType, String name, BaseNode parent)
        {
            return BaseNode.Create(reflectionType, name, parent, false);
        }

        /// <summary>
        /// reflectionType must have a constructor, public or protected, taking (name, parent); the new node adds itself
        /// to its parent unless the parent is null.
        /// </summary>
        protected static BaseNode Create(Type reflectionType, String name, BaseNode parent, Boolean isExpanded)
        {
            // The NonPublic flag lets Activator reach protected constructors. Only the name and
            // parent are passed, so each subclass constructor must supply its own ObjectType to
            // the base.
            BaseNode node = (BaseNode)Activator.CreateInstance(reflectionType, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, new object[] { name, parent }, null);
            node.IsExpanded = isExpanded;

            // A root node, one with a null parent, is not attached anywhere. Because AddChild
            // skips equals, a second node with the same name and type under the same parent is
            // created but not added.
            if (node.Parent != null)
                node.Parent.AddChild(node);

            return node;
        }


        /// <summary>
        /// Searches depth first through all descendants with Equals, so a match by name and type at
        /// any depth returns true.
        /// </summary>
        public Boolean ChildExists(BaseNode child)
        {
            return this.Children.Exists
            (
                new Predicate<BaseNode>
                (
                    (node) => { return node.Equals(child) || node.ChildExists(child); }
                )
            );
        }

        public Boolean AddChild(BaseNode child)
        {
            // Contains uses the overridden Equals, so a child with the same name and type as an
            // existing one is refused and false is returned.
            Boolean isAdded = !this.Children.Contains(child);          
            if (isAdded)
                this.Children.Add(child);
            return isAdded;
        }

        public Boolean RemoveChild(BaseNode child)
        {
            Boolean removed = this.Children.Contains(child);
            if (removed)
                this.Children.Remove(child);
            return removed;
        }

        /// <summary>
        /// For example, a node named "A" of type Site has the key "ASite". Any object whose
        /// ToString gives the same text counts as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj != null && this.ToString().Equals(obj.ToString());
        }

        /// <summary>
        /// Uses the same string as Equals, so equal nodes hash alike in sets and dictionaries.
        /// </summary>
        public override int GetHashCode()
        {
            return this.ToString().GetHashCode();
        }

        public override string ToString()
        {
            return this.Name + this.Type.ToString();
        }
    }

}
