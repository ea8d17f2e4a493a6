using System.Threading.Tasks;
using Selsatia.Sollemex.Universal.Types.DragDrop;

namespace Selsatia.Sollemex.Universal.Interfaces.DragDrop
{
    /// <summary>
    /// Target view model interface to confirm drag and drop operation.
    /// </summary>
    public interface IDropTarget
    {
        /// <summary>
        /// Interface to allow object to allow drop on chosen drop target.
        /// </summary>
        /// <param name="operationRequest">contains drag and drop request data</param>
        /// <returns>Approved drag and drop operation or None if not approved.</returns>
        DragDropOperations CanDrop(IDragDropOperationArgs operationRequest);

        /// <summary>
        /// Executes approved drop operation.
        /// </summary>
        Task ExecuteDrop(IDragDropOperationArgs operation);
    }
}
