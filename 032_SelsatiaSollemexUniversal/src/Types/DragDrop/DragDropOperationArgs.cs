using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;

namespace Selsatia.Sollemex.Universal.Types.DragDrop
{
    /// <summary>
    /// The drag and drop request that a drag behaviour hands to its drop target.
    /// </summary>
    public class DragDropOperationArgs : IDragDropOperationArgs
    {
        public DragDropOperationArgs(DragDropOperations request, object dragData, object predecessor, object successor, object targetCollection = null)
        {
            Request = request;
            // A sequence of items is taken as is; a single object is one dragged item.
            DragItems = dragData is IEnumerable items && !(dragData is string)
                            ? items.Cast<object>().ToList()
                            : (dragData == null ? new List<object>() : new List<object> { dragData });
            Predecessor = predecessor;
            Successor = successor;
            TargetCollection = targetCollection;
        }

        public DragDropOperations Request { get; }

        public IEnumerable<object> DragItems { get; }

        public object DragItem => DragItems.FirstOrDefault();

        public object Predecessor { get; }

        public object Successor { get; }

        public object TargetCollection { get; }

        public IEnumerable<T> GetDragItems<T>()
        {
            return DragItems.OfType<T>();
        }

        public ISmartIndex GetPredecessorSmartIndex()
        {
            return (Predecessor as IPositionable)?.SmartIndex;
        }

        public ISmartIndex GetSucessorSmartIndex()
        {
            return (Successor as IPositionable)?.SmartIndex;
        }
    }
}
