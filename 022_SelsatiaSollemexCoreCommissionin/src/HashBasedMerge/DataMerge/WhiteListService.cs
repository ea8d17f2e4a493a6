/*
 * Decides white-list support for a key by loading the entity from the device repository and
 * passing it to MergeWhiteList.IsSupported.
 */
namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.DataMerge
{
    using System.Threading.Tasks;

    using Selsatia.Sollemex.Core.Contracts.Commissioning;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Interfaces.Helper;

    internal class WhiteListService : IWhiteListService
    {
        private readonly IDeviceRepository deviceRepository;

        public WhiteListService(IExecutionScope scope)
        {
            this.deviceRepository = ((IRuntimeScope)scope).Resolve<IDeviceRepository>();
        }

        public async Task<bool> IsSupported(IKey key)
        {
            // The entity is fetched again on each call; nothing is cached here.
            var entity = await this.deviceRepository.GetEntityAsync(key).ConfigureAwait(false);
            return MergeWhiteList.IsSupported(entity);
        }
    }
}
