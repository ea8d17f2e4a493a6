/*
 * Queues a stale association for deletion before its replacement is added in a merge. Given a
 * sorted entry, it looks up the association entry stored under the same key in the full entry set.
 * It then asks the association service whether the typed element at one end is already associated
 * with the function at the other end. If so, it queues that existing association's file in the
 * SmartIndex patch bag for deletion. If any lookup finds nothing, the call ends without changes.
 */
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Interfaces.Import.GdsProjectDataCompleter.SmartIndex;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;
using IKey = Selsatia.Sollemex.Core.Contracts.Commissioning.IKey;
using IAssociationModel = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels.IAssociationModel;

namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.SmartIndex 
{
    internal class AssocCleaner : IAssocCleaner
    {
        private readonly IEntries allEntries;
        private readonly IPatchResultBag patchResultBag;
        private readonly IAssociationService associationService;

        public AssocCleaner(IRuntimeScope runtime, IPatchResultBag patchResultBag, IAssociationService associationService)
        {
            this.allEntries = runtime.Resolve<IEntries>(); 
            this.patchResultBag = patchResultBag;
            this.associationService = associationService;
        }

        public void Clean(ISortedEntry sortedEntry)
        {
            IAssocEntry associationEntryFromRunningDevice = GetAssociationEntryFromRunningDevice(sortedEntry.Key);

            if (associationEntryFromRunningDevice is null)
                return;

            IAssociationModel existingAssociationModel = GetExistingLocationToFunctionAssociation(associationEntryFromRunningDevice);

            if (existingAssociationModel is null)
                return;

            MarkAssociationForDeletion(existingAssociationModel);
        }
        
        private IAssocEntry GetAssociationEntryFromRunningDevice(IKey sortedEntryKey) =>
            allEntries.GetBy(sortedEntryKey) as IAssocEntry;

        private void MarkAssociationForDeletion(IAssociationModel associatedFunction)
        {
            // The deletion is recorded by file name, so the association id's URI string gets the
            // .assoc extension; an id whose URI string is "a1" is queued as "a1.assoc".
            patchResultBag
                .GetBag(PatchResultBagName.SmartIndex)
                .AddAssocsToDelete(associatedFunction.AssociationId.UriString + ".assoc");
        }

        private IAssociationModel GetExistingLocationToFunctionAssociation(IAssocEntry assocEntry) =>
            associationService.IsAssociatedWith(assocEntry.GetEnd(EntityType.TypedElement).Uid, assocEntry.GetEnd(EntityType.Function).Uid);
    }
}
