/*
 * Adds a feature-master step to sub-device creation. CanExecute returns true, and Execute asks the
 * feature master service whether the physical device needs a new feature master, marking the new
 * sub-device as one only when it does. The overload that takes a project ignores it and delegates
 * to the three-argument version.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Services;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Operations
{
    public class AdditionalCreateDeviceOperationFeatureMaster : IAdditionalCreateDeviceOperation
    {
        private readonly IFeatureMasterDeviceService featureMasterDeviceService;

        public AdditionalCreateDeviceOperationFeatureMaster(IFeatureMasterDeviceService featureMasterDeviceService)
        {
            this.featureMasterDeviceService = featureMasterDeviceService;
        }

        /// <summary>
        /// Ignores both arguments, so the only real gate is the service check inside Execute.
        /// </summary>
        public bool CanExecute(ISubDeviceModel subDeviceModel, IRepository repositoryWithNewItems = null)
        {
            return true;
        }

        public void Execute(IRepository repository, IPhysicalDeviceModel deviceModel, ISubDeviceModel subDeviceModel)
        {
            if (this.featureMasterDeviceService.MustBeNewFeatureMaster(deviceModel))
            {
                this.featureMasterDeviceService.SetSubDeviceAsFeatureMaster(repository, subDeviceModel);
            }
        }

        public void Execute(IRepository repository, IPhysicalDeviceModel deviceModel, ISubDeviceModel subDeviceModel, IProjectModel projectModel)
        {
            Execute(repository, deviceModel, subDeviceModel);
        }
    }
}
