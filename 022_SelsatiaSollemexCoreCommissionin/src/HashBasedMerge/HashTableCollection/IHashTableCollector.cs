using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.ProjectCollector;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.HashTableCollection
{
    internal interface IHashTableCollector
    {
        /// <summary>
        /// Collects the hash tables of the last commissioning, the running device and the current
        /// obvobex project.
        /// </summary>
        Task<IHashTableCollectorResult> Get(
            IPhysicalDeviceModel device,
            IRepository repository,
            IProjectZipCollectorResult projectZipCollectionResult);
    }
}
