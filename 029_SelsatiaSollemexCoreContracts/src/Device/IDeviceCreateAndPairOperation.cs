/*
 * Asynchronous counterpart that starts from a discovered device instead of a catalog package; its
 * task yields the operation result and the physical device model together as a tuple.
 */
using System;
using System.Threading.Tasks;

using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IDeviceCreateAndPairOperation
    {
        Task<Tuple<IDeviceOperationResult, IPhysicalDeviceModel>> Execute(
            IDiscoveredDeviceModel discoveredDevice,
            ILocationModel location,
            ISmartIndex predecessor,
            ISmartIndex successor);
    }
}
