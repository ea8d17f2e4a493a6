/*
 * Asynchronously deletes a batch of physical devices against a repository, yielding one operation
 * result; the ignoreErrors flag has no default.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IDeviceDeleteOperation
    {
        Task<IDeviceOperationResult> Execute(
            IEnumerable<IPhysicalDeviceModel> devices,
            IRepository repository,
            bool ignoreErrors);
    }
}
