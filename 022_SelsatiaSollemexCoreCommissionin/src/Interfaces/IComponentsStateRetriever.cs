/*
 * Declares the asynchronous lookup of GDS component states for one physical device, returned as a
 * sequence.
 */
#region Usings

using System.Collections.Generic;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Device;

#endregion

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface IComponentsStateRetriever
    {
        Task<IEnumerable<IGdsComponentState>> Get(
            IPhysicalDeviceModel physicalDeviceModel);
    }
}
