/*
 * Asynchronously collects project entries for one device from a repository and a device project
 * stream. Its result carries three settable IEntries sets (from the device, from the service and
 * from the last commissioning) plus a read-only HasProject flag.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using System.Threading.Tasks;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.ProjectCollector
{
    public interface IProjectZipCollector
    {
        Task<IProjectZipCollectorResult> Get(IPhysicalDeviceModel device, IRepository repository, System.IO.Stream deviceProject);
    }

    public interface IProjectZipCollectorResult
    {
        IEntries FromDevice { get; set; }
        IEntries FromService { get; set; }
        bool HasProject { get; }
        IEntries LastCommissioning { get; set; }
    }
}
