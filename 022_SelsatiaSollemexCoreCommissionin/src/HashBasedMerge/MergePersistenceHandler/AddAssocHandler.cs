/*
 * Adds one association to the target repository during a hash-based merge, first reading it from
 * the device repository by key. An association the device repository does not return is skipped
 * and only logged, so CreateAssociation never receives null.
 */
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.MergePersistenceHandler
{
    internal class AddAssocHandler : IMergePersistenceHandler
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(AddAssocHandler));

        public async Task Execute(IKey associationId, IRepository repository, IDeviceRepository deviceRepository)
        {
            var associationToAdd = await deviceRepository.GetAssociationAsync(associationId).ConfigureAwait(false);

            // Null means the device holds no such association, so nothing is created and the call
            // still completes normally.
            if (associationToAdd != null)
            {
                Log.Debug($"HASHING: Creating association {associationToAdd}");
                repository.CreateAssociation(associationToAdd);
            }
            else
            {
                Log.Debug($"HASHING: Ignoring association {associationId}");
            }
        }
    }
}
