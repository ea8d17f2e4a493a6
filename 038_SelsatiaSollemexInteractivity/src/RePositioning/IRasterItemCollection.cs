using System.Collections.Generic;
using System.Windows;

namespace Selsatia.Sollemex.Interactivity.RePositioning
{
    /// <summary>
    /// Ordered hit areas searched by pointer position.
    /// </summary>
    public interface IRasterItemCollection
    {
        LinkedListNode<IRasterItem> GetItem(Point mousePoint);

        void Create(IEnumerable<IRasterItem> rasterItems);

        int GetIndex(LinkedListNode<IRasterItem> newNode);
    }
}
