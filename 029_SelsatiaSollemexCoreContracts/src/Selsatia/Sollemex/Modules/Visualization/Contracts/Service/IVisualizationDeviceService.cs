using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Models;

namespace Selsatia.Sollemex.Modules.Visualization.Contracts.Service
{
    /// <summary>
    /// Which device is the project's visualization master (implemented by the visualization
    /// module's VisualizationDeviceService).
    /// </summary>
    public interface IVisualizationDeviceService
    {
        bool MustBeNewVisuMaster(IPhysicalDeviceModel deviceModel, ISubDeviceModel subDeviceModel);

        void SetProjectVisuMasterDevice(IPhysicalDeviceModel[] removedItems, IRepository repository);

        void SetSubDeviceAsVisuMaster(IRepository repository, ISubDeviceModel newVisuSubDevice);

        IUpdateVisualizationMasterResult UpdateVisuDevicesList(IRepository repository, IPhysicalDeviceModel deviceModel, bool activate);
    }
}
