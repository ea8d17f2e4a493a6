using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces
{
    /// <summary>
    /// Operation for deleting the channel views of a deleted physical device.
    /// </summary>
    public interface IDeleteDeviceChannelviewsOperation
    {
        /// <summary>
        /// Removes the channel views that belong to the deleted device from the given repository.
        /// </summary>
        void DeleteChannelviews(IRepository repository, IPhysicalDeviceModel deletedDevice);
    }
}
