/*
 * Update manager that updates a project's devices against a repository, returning update results,
 * and finds the package that a given device requires.
 */
using System.Collections.Generic;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Projects;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IDeviceUpdateManager
    {
        IEnumerable<IDeviceUpdateResult> UpdateDevicesToCurrentCompatibleVersions(IProjectModel project,
            IRepository repository);

        IPackageDeviceModel RequiredUpdateDevicePackage(IPhysicalDeviceModel deviceModel);
    }
}
