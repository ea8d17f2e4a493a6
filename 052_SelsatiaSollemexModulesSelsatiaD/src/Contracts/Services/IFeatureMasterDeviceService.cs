using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Services
{
    /// <summary>
    /// Keeps one sub-device of the project's devices that support the feature master feature as
    /// the project's feature master.
    /// </summary>
    public interface IFeatureMasterDeviceService
    {
        /// <summary>
        /// Whether the device supports the feature and no sub-device of the project is feature master yet.
        /// </summary>
        bool MustBeNewFeatureMaster(IPhysicalDeviceModel deviceModel);

        /// <summary>
        /// Marks the sub-device as feature master and saves it.
        /// </summary>
        void SetSubDeviceAsFeatureMaster(IRepository repository, ISubDeviceModel subDeviceModel);

        /// <summary>
        /// Chooses a new feature master among the devices that remain once the removed ones are gone.
        /// </summary>
        void SetProjectFeatureMasterDevice(IPhysicalDeviceModel[] removedItems, IRepository repository);
    }
}
