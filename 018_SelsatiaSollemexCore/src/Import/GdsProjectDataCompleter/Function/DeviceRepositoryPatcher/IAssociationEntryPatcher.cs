/*
 * Patches one association entry using a conflicting channel id and a free channel id, with a patch
 * result object passed in.
 */
using Selsatia.Sollemex.Core.Contracts.Import;

namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.Function.DeviceRepositoryPatcher
{
    internal interface IAssociationEntryPatcher
    {
        void Execute(IAssocEntry association, string conflictingChannelId, string freeChannelId, IPatchResult patchResult);
    }
}
