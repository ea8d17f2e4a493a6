/*
 * Declares the entry point of the hash-based merge. Given the device, the repository and the
 * device project stream, it asynchronously returns the merge result type.
 */
using System.IO;
using System.Threading.Tasks;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Projects.Merge;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge
{
    internal interface IMergeController
    {
        Task<HashBasedDataMergeResultType> ExecuteMerge(IPhysicalDeviceModel device, IRepository repository, Stream deviceProject);
    }
}
