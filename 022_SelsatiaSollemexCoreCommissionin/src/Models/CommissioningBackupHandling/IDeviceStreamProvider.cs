/*
 * Declares a provider that receives a device through Set and asynchronously yields a MemoryStream
 * for a given repository, with separate calls to prohibit merging and to reset.
 */
using System.IO;
using System.Threading.Tasks;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Core.Commissioning.Models.CommissioningBackupHandling
{
    internal interface IDeviceStreamProvider
    {
        Task<MemoryStream> Get(IRepository repository);
        void Set(IPhysicalDeviceModel device);
        void ProhibitMerge();
        void Reset();
    }
}
