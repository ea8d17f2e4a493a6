/*
 * Asynchronously reads two things from a physical device: the configuration result of each
 * component and a single overall configuration state string.
 */
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface IConfigurationStateRetriever
    {
        Task<IEnumerable<IConfigurationResult>> GetComponentStates(IPhysicalDeviceModel physicalDeviceModel);

        Task<string> GetConfigurationState(IPhysicalDeviceModel device);
    }
}
