/*
 * Overwrites an entity in the target repository with the current copy read from the device
 * repository by key; nothing happens when the device returns null.
 */
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.MergePersistenceHandler
{
    internal class UpdateEntityHandler : IMergePersistenceHandler
    {
        public async Task Execute(IKey entityId, IRepository repository, IDeviceRepository deviceRepository)
        {
            var entity = await deviceRepository.GetEntityAsync(entityId).ConfigureAwait(false);
            if (entity != null)
            {
                repository.Update(entity);
            }
        }
    }
}
