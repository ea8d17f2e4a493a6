using System;
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Universal
{
    /// <summary>
    /// Represents items in a hierarchical fashion.
    /// </summary>
    /// <typeparam name="T">The type of the items in the hierarchy.</typeparam>
    public class HierarchicalList<T>
    {
        private readonly Func<T, T, bool> isChild;
        /// <summary>
        /// The root is a sentinel holding default(T). It is never returned, because Level starts
        /// from its children.
        /// </summary>
        private HierarchicalItem<T> root = new HierarchicalItem<T>(default(T));

        /// <summary>
        /// Initializes a new instance of the <see cref="HierarchicalList{T}"/> class.
        /// </summary>
        /// <param name="isChild">Determines whether an item is a child of another item.</param>
        public HierarchicalList(Func<T, T, bool> isChild)
        {
            this.isChild = isChild;
        }

        /// <summary>
        /// Adds an item to the list.
        /// </summary>
        /// <param name="item">The item to add.</param>
        public void Add(T item)
        {
            var itemEntry = new HierarchicalItem<T>(item);
            var directParent = GetDirectParent(item, root);

            // Add the item to the correct position in the hierarchy
            if (directParent != root)
            {
                directParent.Children.Add(new HierarchicalItem<T>(item));
            }
            else
            {
                // Hierarchy does not exist yet for this item => potentially create
                var otherRootItemChildren = root.Children
                    .Where(rootEntry => isChild(rootEntry.Item, item))
                    .ToList();
                // ToList snapshots the matches first, because removing from root.Children while
                // the query is still enumerating it would throw. Only top-level items are moved,
                // each keeping its own subtree and its relative order.
                foreach (var child in otherRootItemChildren)
                {
                    itemEntry.Children.Add(child);
                    root.Children.Remove(child);
                }

                // Add entry at root level.
                root.Children.Add(itemEntry);
            }
        }

        /// <summary>
        /// Returns a flat enumerate of items corresponding to the way a hierarchical list is rendered.
        ///
        /// This is a depth-first traversal of the item hierarchy to represent all items in the insertion order
        /// at each depth level. Each item is returned before its children.
        ///
        /// Eg. this hierarchy
        /// a
        ///     -&gt; b
        ///         -&gt; c
        ///             -&gt; d
        ///             -&gt; e
        ///         -&gt; f
        /// is sorted as
        /// a
        /// b
        /// c
        /// d
        /// e
        /// f
        /// </summary>
        /// <param name="filter">A filter restricting the items to process.
        /// The filter is applied to every returned item that has children.
        ///
        /// If the filter returns false for an item, the item itself is still returned,
        /// but its children will not be traversed.
        /// </param>
        /// <returns>All items of the list in the order that they appear on its level.</returns>
        public IList<T> Level(Func<T, bool> filter = null)
        {
            IList<T> result = new List<T>();
            AddItems(root.Children, result, filter);
            return result;
        }

        private HierarchicalItem<T> GetDirectParent(T item, HierarchicalItem<T> parent)
        {
            // Only the first matching child at each level is followed, so later siblings that also
            // match are never considered as parents. The first argument of isChild is the
            // candidate child and the second is the candidate parent.
            var directParent = parent.Children.FirstOrDefault(potentialParent => isChild(item, potentialParent.Item));
            if (directParent == null)
            {
                return parent;
            }

            // Check if a deeper-nested item is also a direct parent
            return GetDirectParent(item, directParent);
        }

        /// <summary>
        /// Performs a depth-first search across the item hierarchy and adds items to the list.
        /// </summary>
        /// <param name="items">The current item set.</param>
        /// <param name="result">The list that will be filled.</param>
        /// <param name="filter">An optional filter controlling which items are added. See Level() for more information.</param>
        private void AddItems(IList<HierarchicalItem<T>> items, IList<T> result, Func<T, bool> filter = null)
        {
            foreach (var item in items)
            {
                // Add the current item first
                result.Add(item.Item);

                // Perform DFS if the children should be processed
                if (item.Children.Any() && (filter?.Invoke(item.Item) ?? true))
                {
                    // The recursion depth equals the tree depth.
                    AddItems(item.Children, result, filter);
                }
            }
        }

        private class HierarchicalItem<TItem>
        {
            public HierarchicalItem(TItem item = default(TItem))
            {
                Item = item;
            }

            public TItem Item { get; }

            public IList<HierarchicalItem<TItem>> Children { get; } = new List<HierarchicalItem<TItem>>();
        }
    }
}
