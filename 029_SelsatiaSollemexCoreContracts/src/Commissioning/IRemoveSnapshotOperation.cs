using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.Commissioning
{
    /// <summary>
    /// Removes commissioning artifacts. It also runs as an extra step when devices are deleted or
    /// unpaired.
    /// </summary>
    public interface IRemoveSnapshotOperation : IAdditionalDeleteDevicesOperation, IAdditionalUnpairDeviceOperation
    {
        /// <summary>
        /// Removes the commissioning artifacts of the given device
        /// </summary>
        void Execute(IEnumerable<IPhysicalDeviceModel> deviceModels, IIdObject projectModelId = null);
    }
}
