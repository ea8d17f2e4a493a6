using System.Collections.Generic;
using Selsatia.Sollemex.Universal.Types.DragDrop;

namespace Selsatia.Sollemex.Universal.Interfaces.DragDrop
{
    /// <summary>
    /// A drag and drop request: the requested operation, the dragged items, and the neighbours of
    /// the drop position.
    /// </summary>
    public interface IDragDropOperationArgs
    {
        DragDropOperations Request { get; }

        IEnumerable<object> DragItems { get; }

        /// <summary>
        /// The first dragged item.
        /// </summary>
        object DragItem { get; }

        object Predecessor { get; }

        object Successor { get; }

        IEnumerable<T> GetDragItems<T>();

        ISmartIndex GetPredecessorSmartIndex();

        ISmartIndex GetSucessorSmartIndex();
    }
}
