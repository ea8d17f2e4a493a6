/*
 * Lets an add-entity merge operation run only when the whitelist service supports the entity's
 * key, and never for the RootNoHash entity.
 */
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.DataMerge
{
    internal class AddEntityQualifier : IMergeQualifier
    {
        private readonly IWhiteListService whiteListService;

        public AddEntityQualifier(IWhiteListService whiteListService)
        {
            this.whiteListService = whiteListService;
        }

        public async Task<bool> CanExecute(IMergeOperation mergeOperation)
        {
            bool canExecute = await ShouldMergeEntity(mergeOperation.Id);

            // The whitelist is still queried for RootNoHash, but its answer is overridden to false
            // here.
            if (mergeOperation.Id.QualifiedNameEnum == QualifiedName.RootNoHash)
            {
                canExecute = false;
            }

            return canExecute;
        }

        private Task<bool> ShouldMergeEntity(IKey entityId)
        {
            return this.whiteListService.IsSupported(entityId);
        }
    }
}
