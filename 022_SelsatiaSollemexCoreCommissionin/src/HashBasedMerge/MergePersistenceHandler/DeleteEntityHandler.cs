/*
 * Deletes one entity from the target repository, looking it up there by the key's id object; an id
 * with no stored entity is ignored.
 */
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.MergePersistenceHandler
{
    internal class DeleteEntityHandler : IMergePersistenceHandler
    {
        public Task Execute(IKey entityId, IRepository repository, IDeviceRepository deviceRepository)
        {
            var entityToDelete = repository.GetById<IServiceObject>(entityId.IdObject);
            if (entityToDelete != null)
            {
                repository.Delete(entityToDelete);
            }

            // Nothing is awaited, so an already completed task is returned.
            return Task.CompletedTask;
        }
    }
}
