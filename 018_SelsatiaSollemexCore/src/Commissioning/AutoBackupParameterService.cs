/*
 * Decides whether a physical device needs the auto-backup flag. Two things must both hold: the
 * device offers the visualisation master software feature, and at least one of its sub-devices is
 * marked as visualisation master.
 */
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;

namespace Selsatia.Sollemex.Core.Commissioning
{
    public class AutoBackupParameterService : IAutoBackupParameterService
    {
        private readonly IFeatureService featureService;
        private readonly IDevicesCollectionProvider devicesCollectionProvider;

        public AutoBackupParameterService(IFeatureService featureService, IDevicesCollectionProvider devicesCollectionProvider)
        {
            this.featureService = featureService;
            this.devicesCollectionProvider = devicesCollectionProvider;
        }

        // ReSharper disable once StyleCop.SA1650
        public bool IsAutoBackupFlagNeeded(IPhysicalDeviceModel model)
        {
            var containsVisuMaster = devicesCollectionProvider.GetSubDevicesBy<ISubDeviceModel>(model, subDevice => subDevice.IsVisuMaster).Any();
            // If the feature service is null, the comparison becomes null == true and the method
            // returns false. .Result blocks until the feature check completes. The sub-device
            // query above always runs, even when the feature turns out to be unavailable.
            return featureService?.IsFeatureAvailable(model, FeatureEnum.VisualisationMasterSoftware).Result == true && containsVisuMaster;
        }
    }
}
