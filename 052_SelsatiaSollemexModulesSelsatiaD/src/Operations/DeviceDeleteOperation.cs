/*
 * Deletes physical devices from a repository and runs the cleanup that has to follow each deletion
 * and each batch. For each device with a device id it unregisters membership and sends an unpair
 * command; an unpair error stops that device before anything is removed from the repository. Then
 * data point references are removed, after-delete operations run concurrently, and the device is
 * deleted. Once every device is handled, project packages, visualization and feature master
 * devices and any additional operations are updated once for the whole batch.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Services;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Operations
{
    public class DeviceDeleteOperation : IDeviceDeleteOperation
    {
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(DeviceDeleteOperation));

        private readonly Lazy<IResolveDataPointInvalidityService> resolveDataPointInvalidityService;
        private readonly IDeviceAllDataPointsProvider deviceAllDataPointsProvider;
        private readonly IProjectDevicePackageCollectionService projectDevicePackageCollectionService;
        private readonly IVisualizationDeviceService visualizationDeviceService;
        private readonly IEnumerable<IAdditionalDeleteDevicesOperation> additionalDeleteDevicesOperations;
        private readonly IEnumerable<IAfterDeleteDeviceOperation> afterDeleteDeviceOperations;
        private readonly ICleanDevicesMembershipHandler cleanDeviceMembershipHandler;
        private readonly IDevicePairOperation devicePairOperation;
        private readonly IFeatureMasterDeviceService featureMasterDeviceService;

        public DeviceDeleteOperation(Lazy<IResolveDataPointInvalidityService> resolveDataPointInvalidityService, IDeviceAllDataPointsProvider deviceAllDataPointsProvider,
            IProjectDevicePackageCollectionService projectDevicePackageCollectionService, IVisualizationDeviceService visualizationDeviceService,
            IEnumerable<IAdditionalDeleteDevicesOperation> additionalDeleteDevicesOperations, IEnumerable<IAfterDeleteDeviceOperation> afterDeleteDeviceOperations,
            ICleanDevicesMembershipHandler cleanDeviceMembershipHandler, IDevicePairOperation devicePairOperation, IFeatureMasterDeviceService featureMasterDeviceService)
        {
            this.cleanDeviceMembershipHandler = cleanDeviceMembershipHandler;
            this.devicePairOperation = devicePairOperation;
            this.featureMasterDeviceService = featureMasterDeviceService;
            this.resolveDataPointInvalidityService = resolveDataPointInvalidityService;
            this.deviceAllDataPointsProvider = deviceAllDataPointsProvider;
            this.projectDevicePackageCollectionService = projectDevicePackageCollectionService;
            this.visualizationDeviceService = visualizationDeviceService;
            this.additionalDeleteDevicesOperations = additionalDeleteDevicesOperations;
            this.afterDeleteDeviceOperations = afterDeleteDeviceOperations;
        }

        /// <summary>
        /// Stops at the first device error unless errors are ignored or the error is a user
        /// cancellation; in that case the batch actions do not run and devices handled before it
        /// stay deleted.
        /// </summary>
        public async Task<IDeviceOperationResult> Execute(IEnumerable<IPhysicalDeviceModel> devices, IRepository repository, bool ignoreErrors)
        {
            // The array is enumerated once and the same array is passed to the batch actions.
            var devicesToBeDeleted = devices.ToArray();

            foreach (var device in devicesToBeDeleted)
            {
                // Package cleanup is turned off per device because RunFurtherDevicesDeleteActions
                // does it once for all devices.
                var deviceResult = await Execute(device, repository, ignoreErrors, withPackageCleanUp: false).ConfigureAwait(false);
                if (!ignoreErrors && deviceResult.Error && !deviceResult.IsUserCancelled)
                {
                    return deviceResult;
                }
            }

            RunFurtherDevicesDeleteActions(repository, devicesToBeDeleted);

            // removed devices does not need reload operation but the configuration is not correctly saved and it can't be transferred
            return new DeviceOperationResult<IGdsResponseForSetDeviceConfiguration>();
        }

        /// <summary>
        /// Called on its own, it cleans up project packages itself because withPackageCleanUp
        /// defaults to true.
        /// </summary>
        private async Task<IDeviceOperationResult> Execute(IPhysicalDeviceModel deviceModel, IRepository repository, bool ignoreErrors = false, bool withPackageCleanUp = true)
        {
            // Devices without a device id skip unregistering and unpairing and go straight to
            // cleanup and deletion.
            if (!string.IsNullOrEmpty(deviceModel.DeviceId))
            {
                cleanDeviceMembershipHandler?.Unregister(deviceModel);

                var unpairResult = await devicePairOperation.SendUnpairCommand(deviceModel, ignoreErrors).ConfigureAwait(false);
                // A null unpair result counts as success; on error, membership has already been
                // unregistered but the device stays in the repository.
                if (unpairResult?.Error == true)
                {
                    return unpairResult;
                }
            }

            // Cleanup runs before repository.Delete; if it throws, the device is not deleted.
            await RunFurtherSingleDeviceDeleteActions(
                deviceModel,
                repository,
                withPackageCleanUp).ConfigureAwait(false);

            repository.Delete(deviceModel);

            Log.InfoFormat("Deleted device [Firmware:{0}, deviceId:{1}]", deviceModel.FirmwareVersion, deviceModel.Id?.Id);

            // removed devices does not need reload operation but the configuration is not correctly saved and it can't be transferred
            return new DeviceOperationResult<IGdsResponseForSetDeviceConfiguration>();
        }

        /// <summary>
        /// Runs synchronously in this order: package removal, visualization master, feature master,
        /// then each additional operation in the order they were injected.
        /// </summary>
        private void RunFurtherDevicesDeleteActions(IRepository repository, IPhysicalDeviceModel[] devicesToBeDeleted)
        {
            projectDevicePackageCollectionService.RemoveUnnecessaryProjectPackages(repository, devicesToBeDeleted);
            visualizationDeviceService.SetProjectVisuMasterDevice(devicesToBeDeleted, repository);
            featureMasterDeviceService.SetProjectFeatureMasterDevice(devicesToBeDeleted, repository);
            additionalDeleteDevicesOperations.ForEach(operation => operation.Execute(repository, devicesToBeDeleted));
        }

        private async Task RunFurtherSingleDeviceDeleteActions(IPhysicalDeviceModel deviceModel, IRepository repository,
            bool withPackageCleanUp)
        {
            // Resolving the lazy service happens here, on the first device deleted; all data
            // points of the device are collected before the references are removed.
            resolveDataPointInvalidityService?.Value.RemoveReferences(deviceAllDataPointsProvider.ReceiveAllDataPoints(deviceModel), repository);

            if (withPackageCleanUp)
            {
                projectDevicePackageCollectionService.RemoveUnnecessaryProjectPackages(repository, deviceModel);
            }

            // The after-delete operations run concurrently; if any task faults, the await rethrows
            // and the caller does not delete the device.
            await Task.WhenAll(afterDeleteDeviceOperations
                .Select(async operation => await operation.TryExecute(deviceModel).ConfigureAwait(false))).ConfigureAwait(false);
        }
    }
}
