/*
 * Removes an association from the target repository by its key, without reading anything from the
 * device repository.
 */
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.MergePersistenceHandler
{
    internal class DeleteAssocHandler : IMergePersistenceHandler
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(DeleteAssocHandler));

        public Task Execute(IKey entityId, IRepository repository, IDeviceRepository deviceRepository)
        {
            Log.Debug($"HASHING: Deleting association {entityId}");
            // Passes the key's IdObject rather than the key itself, unlike the add handlers, which
            // hand the whole key to the device repository.
            repository.DeleteAssociation(entityId.IdObject);
            // All work here is synchronous, so an already completed task is returned.
            return Task.CompletedTask;
        }
    }
}
