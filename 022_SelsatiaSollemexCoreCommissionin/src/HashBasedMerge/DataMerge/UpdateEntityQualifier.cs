/*
 * Allows an operation only if the white list supports the entity its key names, passing the
 * asynchronous answer through unchanged.
 */
namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.DataMerge
{
    using System.Threading.Tasks;

    using Selsatia.Sollemex.Core.Contracts.Commissioning;

    internal class UpdateEntityQualifier : IMergeQualifier
    {
        private readonly IWhiteListService whiteListService;

        public UpdateEntityQualifier(IWhiteListService whiteListService)
        {
            this.whiteListService = whiteListService;
        }

        public Task<bool> CanExecute(IMergeOperation mergeOperation)
        {
            // Only the key is used; the action type plays no part here.
            return this.ShouldMergeEntity(mergeOperation.Id);
        }

        private Task<bool> ShouldMergeEntity(IKey entityId)
        {
            return this.whiteListService.IsSupported(entityId);
        }
    }
}
