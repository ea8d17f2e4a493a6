/*
 * Declares an asynchronous persistence step for the entity of one merge action. It takes that
 * entity's key plus the repository and the device repository it works on.
 */
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge
{
    internal interface IMergePersistenceHandler
    {
        Task Execute(IKey mergeActionEntityId, IRepository repository, IDeviceRepository deviceRepository);
    }
}
