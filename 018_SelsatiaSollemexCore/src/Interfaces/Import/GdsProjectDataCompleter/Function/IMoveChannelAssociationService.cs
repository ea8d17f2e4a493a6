/*
 * Internal contract that repoints an existing channel association entry to another XML entry given
 * as its new target.
 */
namespace Selsatia.Sollemex.Core.Interfaces.Import.GdsProjectDataCompleter.Function
{
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Import;

    internal interface IMoveChannelAssociationService
    {
        void PatchExistingAssociationToNewTarget(IAssocEntry channelView, IXmlEntry freeChannel);
    }
}
