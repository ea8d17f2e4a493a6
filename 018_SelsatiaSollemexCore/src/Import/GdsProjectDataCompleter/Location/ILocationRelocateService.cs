/*
 * Updates associations so that they point to the given location entry.
 */
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.Location
{
    internal interface ILocationRelocateService
    {
        void UpdateAssociationsToNewTarget(IXmlEntry locationToMove);
    }
}
