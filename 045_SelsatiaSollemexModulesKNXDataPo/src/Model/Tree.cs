namespace Selsatia.Sollemex.Modules.KNXDataPoint.Model
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    /// <summary>
    /// Represents a tree node
    /// </summary>
    public class Tree<T>
    {
        #region Fields (1)

        /// <summary>
        /// Children are only changed through AddChild and RemoveChild; Children gives callers a
        /// read-only view.
        /// </summary>
        private readonly List<Tree<T>> children = new List<Tree<T>>();

        #endregion Fields

        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the <see cref="Tree{T}"/> class.
        /// </summary>
        /// <param name="value">The value.</param>
        public Tree(T value)
        {
            this.Value = value;
        }

        #endregion Constructors

        #region Public Properties (2)

        /// <summary>
        /// Gets or sets Value.
        /// </summary>
        public T Value { get; set; }

        /// <summary>
        /// Gets children
        /// Returns a read only list of children nodes.
        /// </summary>
        public ReadOnlyCollection<Tree<T>> Children
        {
            // AsReadOnly wraps the live list, so the returned view reflects later additions and
            // removals.
            get { return this.children.AsReadOnly(); }
        }

        #endregion Properties

        #region Public Methods and Operators

        /// <summary>
        /// Adds the child.
        /// Add a child to this tree node.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>A tree node <see cref="Tree{T}"/>.</returns>
        public Tree<T> AddChild(T value)
        {
            // The new node has no parent link; the tree can only be walked downward.
            var nodeChild = new Tree<T>(value);
            this.children.Add(nodeChild);
            return nodeChild;
        }

        /// <summary>
        /// Adds the children.
        /// Adds multiple childs to this tree node.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns>An array of child tree node.</returns>
        public Tree<T>[] AddChildren(params T[] values)
        {
            // A null array throws; each value is added in order and the new nodes are returned in
            // the same order.
            return values.Select(AddChild).ToArray();
        }

        /// <summary>
        /// Remove a specific child from the tree node.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <returns>State <see cref="bool"/>.</returns>
        public bool RemoveChild(Tree<T> node)
        {
            // Removes by reference; returns false when the node is not a direct child, and deeper
            // descendants are not searched.
            return this.children.Remove(node);
        }

        /// <summary>
        /// Determines whether [has children].
        /// returns true if node has one or more child nodes
        /// </summary>
        /// <returns>State <see cref="bool"/>.</returns>
        public bool HasChildren()
        {
            return this.children.Any();
        }

        /// <summary>
        /// Provides access to tree container's children via an index lookup.
        /// </summary>
        /// <param name="idx">Index of child within the children collection.</param>
        /// <returns>The child.</returns>
        public Tree<T> this[int idx]
        {
            get { return this.children[idx]; }
        }

        /// <summary>
        /// Find a specific Tree node in the node hierarchy.
        /// Finds the tree node using the condition expression.
        /// Recursive function.
        /// </summary>
        /// <typeparam name="NodeType">The type of the node.</typeparam>
        /// <param name="result">Result or null.</param>
        /// <param name="condition">The condition.</param>
        public void FindTreeNode<NodeType>(out NodeType result, Predicate<NodeType> condition) where NodeType : class
        {
            // Reset first so a non-matching search always yields null, even when called on a
            // subtree.
            result = default(NodeType);

            // Null values and values not of NodeType are skipped without calling the condition.
            if (this.Value is NodeType)
            {
                var node = this.Value as NodeType;
                if (condition(node))
                {
                    result = node;
                    return;
                }
            }

            // Depth-first, parent before children, in insertion order; the first match wins. Deep
            // trees recurse once per level.
            foreach (var node in this.children)
            {
                node.FindTreeNode(out result, condition);
                // Each recursive call resets result, so only a non-null result from a child ends
                // the search.
                if (result != null)
                {
                    return;
                }
            }
        }

        #endregion
    }
}
