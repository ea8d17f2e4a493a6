/*
 * Describes a holder of a Message string that is filled from several inputs: a location,
 * optionally with a count of droppable children, transfer objects with a target, an element name
 * with a target item, or a resource name with a count. It also offers a Reset operation.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex.Core.Contracts
{
    public interface IActionMessage
    {
        string Message { get; set; }

        void SetMessage(ILocationModel type);

        void SetMessage(ILocationModel locationModel, int countDropableChilds);

        void Reset();

        void SetMessage(ITransferObject transferObject, IPositionable target);

        void SetMessage(string elementName, IStructureItem targetElement, bool withDestination);

        void SetMessage(string resourceName, int countDropableChilds);

        void SetMessage(IEnumerable<ITransferObject> transferObjects, IStructureItem targetElement);
    }
}
