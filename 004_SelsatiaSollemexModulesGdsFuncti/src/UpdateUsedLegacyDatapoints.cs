/*
 * A device update operation with the same firmware and device-type gate as the timer migration.
 * For each channel removed by the update, Execute walks the channel's device data points. For each
 * data point, it gathers the objects that the injected controllers report as using that point.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Types;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels
{
    public class UpdateUsedLegacyDatapoints : IAdditionalUpdateDeviceOperation
    {
        /// <summary>
        /// Every injected controller is asked in turn, so a data point can be reported by several
        /// of them.
        /// </summary>
        private readonly IEnumerable<IDataPointUsedByController> usedByControllers;


        public UpdateUsedLegacyDatapoints(IEnumerable<IDataPointUsedByController> usedByControllers)
        {
            this.usedByControllers = usedByControllers;
        }

        #region Implementation of IAdditionalUpdateDeviceOperation

        public bool CanExecute(IPhysicalDeviceModel deviceToUpdate, Version oldDeviceFirmwareVersion, IPackageDeviceModel devicePackageModel)
        {
            // True only for that device type when the old firmware is below 1.9.0 and the package
            // firmware is 2.0.0 or later.
            return devicePackageModel.FirmwareVersion >= "2.0.0".ToVersion() &&
                   deviceToUpdate.Type.Equals("GILOMOKX01") &&
                   oldDeviceFirmwareVersion < "1.9.0".ToVersion();
        }

        public void Execute(IPhysicalDeviceModel deviceToUpdate, IPackageDeviceModel devicePackageModel, IRepository repository,
            IEnumerable<IChannelModel> newCreatedChannels, IEnumerable<IChannelModel> removedChannels)
        {
            foreach (var channel in removedChannels)
            {
                foreach (var datapoint in repository.GetChildCollection<IDataPointModel>(channel, QualifiedName.DeviceDataPoints))
                {
                    // ToList forces every controller's GetUsingObjects to run once for this data
                    // point.
                    foreach (var referencingObject in GetAllReferences(datapoint).ToList())
                    {
                    }
                }
            }
        }

        private IEnumerable<IServiceObject> GetAllReferences(IDataPointModel datapoint)
        {
            // The results of all controllers are concatenated in injection order, and duplicates
            // are not removed.
            return usedByControllers.SelectMany(controller => controller.GetUsingObjects(datapoint));
        }

        #endregion
    }
}
