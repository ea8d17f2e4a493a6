/*
 * Copies one entity from the device repository into the target repository by key; when the device
 * returns null the call does nothing and writes no log entry.
 */
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.MergePersistenceHandler
{
    internal class AddEntityHandler : IMergePersistenceHandler
    {
        public async Task Execute(IKey entityId, IRepository repository, IDeviceRepository deviceRepository)
        {
            var newEntity = await deviceRepository.GetEntityAsync(entityId).ConfigureAwait(false);
            if (newEntity != null)
            {
                repository.Create(newEntity);
            }
        }
    }
}
