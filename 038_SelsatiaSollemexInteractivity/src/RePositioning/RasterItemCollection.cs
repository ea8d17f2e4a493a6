/*
 * Keeps raster items in a linked list for hit-testing and remembers the sequence they came from
 * for index lookups. Create must run before GetIndex.
 */
using System.Collections.Generic;
using System.Windows;

namespace Selsatia.Sollemex.Interactivity.RePositioning
{
    public class RasterItemCollection : IRasterItemCollection
    {
        private readonly LinkedList<IRasterItem> linkedList;
        private IEnumerable<IRasterItem> rasterItemCollection;

        public RasterItemCollection()
        {
            linkedList = new LinkedList<IRasterItem>();
        }

        public LinkedListNode<IRasterItem> GetItem(Point mousePoint)
        {
            LinkedListNode<IRasterItem> search = linkedList.First;
            // Returns the first node, in insertion order, whose item contains the point, or null
            // when no item does.
            while(search != null && !search.Value.GetIsMouseOver(mousePoint))
            {
                search = search.Next;
            }
            return search;
        }

        public void Create(IEnumerable<IRasterItem> rasterItems)
        {
            linkedList.Clear();
            rasterItemCollection = rasterItems;
            foreach(IRasterItem rasterItem in rasterItemCollection)
            {
                linkedList.AddLast(rasterItem);
            }
        }
        /// <summary>
        /// Enumerates the stored sequence again and returns the position of the first item that
        /// Equals the node's value, or -1 when none matches.
        /// </summary>
        public int GetIndex(LinkedListNode<IRasterItem> newNode)
        {
            var index = 0;
            foreach(IRasterItem item in rasterItemCollection)
            {
                if(newNode.Value.Equals(item))
                {
                    return index;
                }
                index++;
            }
            return -1;
        }
    }
}
