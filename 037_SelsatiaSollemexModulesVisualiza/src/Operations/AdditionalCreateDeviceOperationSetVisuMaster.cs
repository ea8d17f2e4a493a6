/*
 * Decides whether a newly created sub-device should become the visualization master and, if so,
 * marks it as master in the repository. CanExecute screens the sub-device, and it runs the full
 * check only when the repository is a new-items decorator. Execute repeats the visualization
 * service's master test before it sets the flag, so calling Execute without CanExecute still
 * applies that test.
 */
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.Modules.Visualization.Operations
{
    public class AdditionalCreateDeviceOperationSetVisuMaster : IAdditionalCreateDeviceOperation
    {
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(AdditionalCreateDeviceOperationSetVisuMaster));

        private readonly IVisualizationDeviceService visualizationDeviceService;
        private readonly IDevicesCollectionProvider devicesCollectionProvider;

        public AdditionalCreateDeviceOperationSetVisuMaster(
            IVisualizationDeviceService visualizationDeviceService,
            IDevicesCollectionProvider devicesCollectionProvider)
        {
            this.visualizationDeviceService = visualizationDeviceService;
            this.devicesCollectionProvider = devicesCollectionProvider;
        }

        public bool CanExecute(ISubDeviceModel subDeviceModel, IRepository repositoryWithNewItems = null)
        {
            // A null repository, or one that is not the new-items decorator, yields null here and
            // falls through to the weaker check below.
            var repositoryWithNewItemsDecorator = repositoryWithNewItems as IRepositoryWithNewItems;
            if (repositoryWithNewItemsDecorator != null)
            {
                // With the decorator, all three conditions must hold: the sub-device has the
                // VisuServer application type, a physical device is resolved through the
                // decorator, and the service's master test passes. If any one fails, the method
                // returns false.
                if (subDeviceModel.ApplicationTypes.Contains(ApplicationType.VisuServer))
                {
                    IPhysicalDeviceModel physicalDevice = devicesCollectionProvider.GetPhysicalDeviceBySubDevice(subDeviceModel, repositoryWithNewItemsDecorator);
                    if (physicalDevice != null)
                    {
                        return visualizationDeviceService.MustBeNewVisuMaster(physicalDevice, subDeviceModel);
                    }
                }

                return false;
            }

            // On this path a sub-device with the VisuServer type passes even if the service would
            // not make it master. Execute still guards against that case.
            Log.Debug("There is no repository given or it's no repository with new items decorator.\nTherefore only the application type is checked.");
            return subDeviceModel.ApplicationTypes.Contains(ApplicationType.VisuServer);
        }

        public void Execute(IRepository repository, IPhysicalDeviceModel deviceModel, ISubDeviceModel subDeviceModel)
        {
            // CanExecute may have used only the type check, so the test is repeated here. The
            // master is set only when the service agrees.
            if (visualizationDeviceService.MustBeNewVisuMaster(deviceModel, subDeviceModel))
            {
                visualizationDeviceService.SetSubDeviceAsVisuMaster(repository, subDeviceModel);
            }
        }

        public void Execute(IRepository repository, IPhysicalDeviceModel deviceModel, ISubDeviceModel subDeviceModel, IProjectModel projectModel)
        {
            // The project model is only logged, so this overload behaves exactly like the
            // three-argument one.
            Log.Debug($"Project model {projectModel.LogicalName} is ignored in this method.");
            Execute(repository, deviceModel, subDeviceModel);
        }
    }
}
