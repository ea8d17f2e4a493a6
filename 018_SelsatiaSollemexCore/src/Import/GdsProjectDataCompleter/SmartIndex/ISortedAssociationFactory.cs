/*
 * Wraps one association entry into a sorted entry, the type accepted by the association cleaner
 * and the merge action handler.
 */
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Interfaces.Import.GdsProjectDataCompleter.SmartIndex;

namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.SmartIndex
{
    internal interface ISortedAssociationFactory
    {
        ISortedEntry Create(IAssocEntry associationEntry);
    }
}
