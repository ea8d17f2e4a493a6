/*
 * Declares a contract for building a readable Message text through six SetMessage overloads, plus
 * a Reset member. The overloads take a location, a location with a child count or structure item,
 * a transfer object with a positionable target, or a plain name with a target or a count.
 */
using System;
using Selsatia.Sollemex.Universal.Interfaces.DragDropTransferMechanism;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Types;

namespace Sollemex.LegacyModule.Contracts.Building
{
    public interface IActionMessage
    {
        string Message { get; }

        void SetMessage(ILocationBase type);

        void SetMessage(ILocationBase type, Int32 countDropableChilds);

        void SetMessage(ILocationBase type, IStructureItem targetElement);

        void Reset();

        void SetMessage(ITransferObject transferObject, Selsatia.Sollemex.Universal.Interfaces.IPositionable target);

        void SetMessage(string elementName, IStructureItem targetElement, bool withDestination);

        void SetMessage(string resourceName, int countDropableChilds);
    }
}
