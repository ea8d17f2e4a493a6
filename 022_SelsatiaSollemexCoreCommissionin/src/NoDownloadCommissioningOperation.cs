/*
 * Builds the list of commissioning steps for one device, each paired with a progress weight, and
 * uses the skip-upload variant of the commissioning stream step. Each step comes from its own
 * injected factory, using the connection taken from the pool and the discovered device looked up
 * by the device's id. Some steps are wired together when they are created: setting the device
 * configuration takes the get-configuration step, and both the firmware update and the maintenance
 * wait take the firmware download step. Steps are appended in a fixed sequence, with optional
 * blocks for a firmware update, a project backup export and clearing application data.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Commissioning.Interfaces;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
using Selsatia.Sollemex.Core.Contracts.Package;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Commissioning
{
    /// <summary>
    /// Keeps no per-call state in its fields, so CreateSteps can be called for several devices on
    /// the same instance.
    /// </summary>
    internal class NoDownloadCommissioningOperation : INoDownloadCommissioningOperation
    {
        private readonly IValidationStepFactory validationStepFactory;

        /// <summary>
        /// Most step factories are Func delegates that take the device, repository or connection,
        /// so a factory bound to the current call's inputs is produced before each step is created.
        /// </summary>
        private readonly Func<IPhysicalDeviceModel, IDeviceSpecificValidationStepFactory> deviceSpecificValidationStepFactory;

        private readonly Func<IStatefulDeviceConnection, IDeviceCommissioningStepFactory> createDeviceCommissioningStepFactory;

        private readonly Func<IPhysicalDeviceModel, IRepository, ISubDeviceSynchronizationOperationStepFactory> createDeviceSynchronizationOperationStepFactory;

        private readonly Func<IPhysicalDeviceModel, IRepository, ICommissioningPlugInCompositeStepFactory> createCommissioningPlugInCompositeStepFactory;

        private readonly Func<IRepository, ISaveChangesStepFactory> createSaveChangesStepFactory;

        private readonly Func<IStatefulDeviceConnection, IPhysicalDeviceModel, IGetDeviceConfigurationStepFactory> createGetDeviceConfigurationIpcStepFactory;

        private readonly Func<IStatefulDeviceConnection, IPhysicalDeviceModel, ISetDeviceConfigurationStepFactory> createSetDeviceConfigurationStepFactory;

        /// <summary>
        /// The bool receives the deleteApplicationData flag passed into CreateSteps.
        /// </summary>
        private readonly Func<IPhysicalDeviceModel, bool, IUploadCommissioningStreamStepFactory> createUploadCommissioningStreamStepFactory;

        private readonly Func<IPhysicalDeviceModel, IUploadDeviceSettingsStepFactory> createUploadDeviceSettingsStepFactory;

        private readonly Func<IPhysicalDeviceModel, IRepository, ISetLastDownloadToProjectStepFactory> createSetLastDownloadToProjectStepFactory;

        private readonly Func<IPhysicalDeviceModel, IExportProjectToDeviceOperationStepFactory> createExportProjectToDeviceOperationStepFactory;

        private readonly Func<IStatefulDeviceConnection, IPhysicalDeviceModel, IClearAppDataStepFactory> createClearAppDataStepFactory;

        /// <summary>
        /// Pairs a step with a weight; it also offers CreateGenerateData and CreateSaveChanges,
        /// which take no explicit weight.
        /// </summary>
        private readonly IDeviceCommissioningProgressWeightingFactory deviceCommissioningProgressWeightingCoefficientFactory;

        private readonly Func<IStatefulDeviceConnection, IAskForPasswordStepFactory> createOpenDeviceStepFactory;

        private readonly Func<IRepository, IPhysicalDeviceModel, IResetUserPasswordStepFactory> createResetUserPasswordStepFactory;

        private readonly Func<IRepository, IPhysicalDeviceModel, IResetCommissioningStateStepFactory> createResetCommissioningStateStepFactory;

        /// <summary>
        /// Invoked twice per call, once for the repair-only step and once for the
        /// validate-and-repair step.
        /// </summary>
        private readonly Func<IProjectIntegrityStepFactory> createProjectIntegrityStepFactory;

        private readonly Func<IPhysicalDeviceModel, IStatefulDeviceConnection, IFirmwareUpdateStepFactory> createFirmwareUpdateStepFactory;

        private readonly Func<IPhysicalDeviceModel, IGetFirmwareStepFactory> createDownloadFirmwareStepFactory;

        private readonly Func<IDiscoveredDeviceModel, IStatefulDeviceConnection, IWaitForMaintenanceStepFactory> createWaitForMaintenanceStepFactory;

        private readonly IDeviceResolver deviceResolver;

        private readonly IStatefulConnectionPool connectionPool;

        /// <summary>
        /// Dependencies are stored as given. The argument order differs from the field order, so
        /// match them by name when adding one.
        /// </summary>
        public NoDownloadCommissioningOperation(
            IValidationStepFactory validationStepFactory,
            Func<IPhysicalDeviceModel, IDeviceSpecificValidationStepFactory> deviceSpecificValidationStepFactory,
            Func<IStatefulDeviceConnection, IDeviceCommissioningStepFactory> deviceCommissioningStepFactory,
            Func<IPhysicalDeviceModel, IRepository, ISubDeviceSynchronizationOperationStepFactory> deviceSynchronizationOperationStepFactory,
            Func<IPhysicalDeviceModel, IRepository, ICommissioningPlugInCompositeStepFactory> commissioningPlugInCompositeStepFactory,
            Func<IRepository, ISaveChangesStepFactory> saveChangesStepFactory,
            Func<IStatefulDeviceConnection, IPhysicalDeviceModel, IGetDeviceConfigurationStepFactory> getDeviceConfigurationIpcStepFactory,
            Func<IStatefulDeviceConnection, IPhysicalDeviceModel, ISetDeviceConfigurationStepFactory> setDeviceConfigurationStepFactory,
            Func<IPhysicalDeviceModel, IRepository, ISetLastDownloadToProjectStepFactory> setLastDownloadToProjectStepFactory,
            IDeviceCommissioningProgressWeightingFactory deviceCommissioningProgressWeightingCoefficientFactory,
            Func<IStatefulDeviceConnection, IAskForPasswordStepFactory> openDeviceStepFactory,
            Func<IRepository, IPhysicalDeviceModel, IResetUserPasswordStepFactory> resetUserPasswordStepFactory,
            Func<IRepository, IPhysicalDeviceModel, IResetCommissioningStateStepFactory> resetCommissioningStateStepFactory,
            Func<IProjectIntegrityStepFactory> projectIntegrityStepFactory,
            Func<IPhysicalDeviceModel, IStatefulDeviceConnection, IFirmwareUpdateStepFactory> firmwareUpdateStepFactory,
            Func<IPhysicalDeviceModel, IGetFirmwareStepFactory> downloadFirmwareStepFactory,
            Func<IDiscoveredDeviceModel, IStatefulDeviceConnection, IWaitForMaintenanceStepFactory> waitForMaintenanceStepFactory,
            IDeviceResolver deviceResolver,
            IStatefulConnectionPool connectionPool,
            Func<IPhysicalDeviceModel, IExportProjectToDeviceOperationStepFactory> createExportProjectToDeviceOperationStepFactory,
            Func<IPhysicalDeviceModel, bool, IUploadCommissioningStreamStepFactory> createUploadCommissioningStreamStepFactory,
            Func<IPhysicalDeviceModel, IUploadDeviceSettingsStepFactory> uploadDeviceSettingsStepFactory,
            Func<IStatefulDeviceConnection, IPhysicalDeviceModel, IClearAppDataStepFactory> createClearAppDataStepFactory)
        {
            this.validationStepFactory = validationStepFactory;
            this.deviceSpecificValidationStepFactory = deviceSpecificValidationStepFactory;
            this.createDeviceCommissioningStepFactory = deviceCommissioningStepFactory;
            this.createDeviceSynchronizationOperationStepFactory = deviceSynchronizationOperationStepFactory;
            this.createCommissioningPlugInCompositeStepFactory = commissioningPlugInCompositeStepFactory;
            this.createSaveChangesStepFactory = saveChangesStepFactory;
            this.createGetDeviceConfigurationIpcStepFactory = getDeviceConfigurationIpcStepFactory;
            this.createSetDeviceConfigurationStepFactory = setDeviceConfigurationStepFactory;
            this.createSetLastDownloadToProjectStepFactory = setLastDownloadToProjectStepFactory;
            this.deviceCommissioningProgressWeightingCoefficientFactory = deviceCommissioningProgressWeightingCoefficientFactory;
            this.createOpenDeviceStepFactory = openDeviceStepFactory;
            this.createResetUserPasswordStepFactory = resetUserPasswordStepFactory;
            this.createResetCommissioningStateStepFactory = resetCommissioningStateStepFactory;
            this.createProjectIntegrityStepFactory = projectIntegrityStepFactory;
            this.createFirmwareUpdateStepFactory = firmwareUpdateStepFactory;
            this.createDownloadFirmwareStepFactory = downloadFirmwareStepFactory;
            this.createWaitForMaintenanceStepFactory = waitForMaintenanceStepFactory;
            this.deviceResolver = deviceResolver;
            this.connectionPool = connectionPool;
            this.createExportProjectToDeviceOperationStepFactory = createExportProjectToDeviceOperationStepFactory;
            this.createUploadCommissioningStreamStepFactory = createUploadCommissioningStreamStepFactory;
            this.createUploadDeviceSettingsStepFactory = uploadDeviceSettingsStepFactory;
            this.createClearAppDataStepFactory = createClearAppDataStepFactory;
        }

        /// <summary>
        /// Example: if the firmware matches, uploadProjectBackup is true and deleteApplicationData
        /// is false, the result has 19 entries whose numeric weights sum to 187.9.
        /// </summary>
        public Task<IList<IProgressWeightingCoefficient>> CreateSteps(IRepository repository, IPhysicalDeviceModel device, bool deleteApplicationData, bool uploadProjectBackup)
        {
            var result = new List<IProgressWeightingCoefficient>();
            // Both lookups use the device id. A null device gives a null id, and whatever the
            // resolver and pool return for it is passed on to the step factories.
            var discoveredDevice = this.deviceResolver?.GetDiscoveredDeviceById(device?.DeviceId);
            var connection = this.connectionPool.GetConnection(device?.DeviceId);
            // Two save steps come from separate factory calls. The first is flagged invisible and
            // tagged with a changelog key; the second is a normal save.
            var saveChangesInvisibleStep = this.createSaveChangesStepFactory?.Invoke(repository)?.Create(true, "ChangeLogInvisibleCommissioning");
            var saveChangesStep = this.createSaveChangesStepFactory?.Invoke(repository)?.Create(false);
            // Built from the pooled connection; this one instance appears once in the list, or
            // twice in the firmware branch.
            var openDeviceStep = this.createOpenDeviceStepFactory?.Invoke(connection).Create();
            var validationStep = this.validationStepFactory?.Create();
            var deviceSpecificValidationStep = this.deviceSpecificValidationStepFactory?.Invoke(device).Create();
            var deviceCommissioningStep = this.createDeviceCommissioningStepFactory?.Invoke(connection)?.Create();
            var deviceSynchronizationOperationStep = this.createDeviceSynchronizationOperationStepFactory?.Invoke(device, repository)?.Create();
            var commissioningPlugInCompositeStep = this.createCommissioningPlugInCompositeStepFactory?.Invoke(device, repository)?.Create();
            var getDeviceConfigurationIpcStep = this.createGetDeviceConfigurationIpcStepFactory?.Invoke(connection, device).Create();
            // The set step is given the get step instance, which is added to the list before it.
            var setDeviceConfigurationStep = this.createSetDeviceConfigurationStepFactory?.Invoke(connection, device).Create(getDeviceConfigurationIpcStep);
            // The skip-upload variant is used here, but deleteApplicationData is still handed to
            // its factory.
            var uploadCommissioningStreamStep = this.createUploadCommissioningStreamStepFactory?.Invoke(device, deleteApplicationData)?.CreateSkipUpload();
            var uploadDeviceSettingsStep = this.createUploadDeviceSettingsStepFactory?.Invoke(device)?.Create();
            var setLastDownloadToProjectStep = this.createSetLastDownloadToProjectStepFactory?.Invoke(device, repository)?.Create();
            var exportProjectToDeviceOperationStep = this.createExportProjectToDeviceOperationStepFactory?.Invoke(device)?.Create();
            var clearAppDataStep = this.createClearAppDataStepFactory?.Invoke(connection, device)?.Create();
            var resetUserPasswordStep = this.createResetUserPasswordStepFactory?.Invoke(repository, device)?.Create();
            var resetCommissioningStateStep = this.createResetCommissioningStateStepFactory?.Invoke(repository, device)?.Create();
            // One factory yields two kinds of step: the repair-only pass runs early, and
            // validate-and-repair is the final entry.
            var projectIntegrityFixerStep = this.createProjectIntegrityStepFactory?.Invoke()?.CreateRepairOnly();
            var projectIntegrityValidatorStep = this.createProjectIntegrityStepFactory?.Invoke()?.CreateValidateAndRepair();
            var downloadFirmwareStep = this.createDownloadFirmwareStepFactory?.Invoke(device).Create();
            // The firmware update and the maintenance wait share one download step instance. All
            // three are built even when the firmware branch below does not add them.
            var firmwareUpdateStep = this.createFirmwareUpdateStepFactory?.Invoke(device, connection).Create(downloadFirmwareStep);
            var waitForMaintenanceStep = this.createWaitForMaintenanceStepFactory?.Invoke(discoveredDevice, connection).Create(downloadFirmwareStep);

            // Every step is built above whether or not it is added; only what goes into the result
            // counts. Without the optional blocks the list has 18 entries, and their numeric
            // weights sum to 171.9.
            result.Add(this.deviceCommissioningProgressWeightingCoefficientFactory.Create(openDeviceStep, 0.1));
            result.Add(this.deviceCommissioningProgressWeightingCoefficientFactory.Create(validationStep, 0.1));
            result.Add(this.deviceCommissioningProgressWeightingCoefficientFactory.Create(deviceSpecificValidationStep, 0.1));
            result.Add(this.deviceCommissioningProgressWeightingCoefficientFactory.Create(getDeviceConfigurationIpcStep, 0.1));

            // Runs only when Equals returns false. If the device or its FirmwareVersion is null,
            // the comparison yields null rather than false, and the firmware steps are skipped. A
            // missing discovered device passes null to Equals.
            if (device?.FirmwareVersion?.Equals(discoveredDevice?.FirmwareVersion) == false)
            {
                result.Add(this.deviceCommissioningProgressWeightingCoefficientFactory.Create(downloadFirmwareStep, 0.1));
                // The update and the maintenance wait carry 200 each, so this branch adds 4
                // entries and 400.2 weight, giving 22 entries and 572.1 in total.
                result.Add(this.deviceCommissioningProgressWeightingCoefficientFactory.Create(firmwareUpdateStep, 200));
                result.Add(this.deviceCommissioningProgressWeightingCoefficientFactory.Create(waitForMaintenanceStep, 200));
                // The device is opened again after the maintenance wait, reusing the same
                // openDeviceStep instance that was added first.
                result.Add(this.deviceCommissioningProgressWeightingCoefficientFactory.Create(openDeviceStep, 0.1));
            }

            result.Add(this.deviceCommissioningProgressWeightingCoefficientFactory.Create(deviceCommissioningStep, 0.3));
            // The repair-only integrity pass comes after device commissioning and before data
            // generation and the saves.
            result.Add(this.deviceCommissioningProgressWeightingCoefficientFactory.Create(projectIntegrityFixerStep, 6.6));

            // Plug-in data generation and the invisible save use dedicated factory methods, with
            // no weight given here.
            result.Add(this.deviceCommissioningProgressWeightingCoefficientFactory.CreateGenerateData(commissioningPlugInCompositeStep));
            result.Add(this.deviceCommissioningProgressWeightingCoefficientFactory.CreateSaveChanges(saveChangesInvisibleStep));
            result.Add(this.deviceCommissioningProgressWeightingCoefficientFactory.Create(deviceSynchronizationOperationStep, 0.2));
            result.Add(this.deviceCommissioningProgressWeightingCoefficientFactory.Create(saveChangesStep, 0.1));
            result.Add(this.deviceCommissioningProgressWeightingCoefficientFactory.Create(setDeviceConfigurationStep, 43));
            // The configuration, stream and settings steps (43, 31 and 60) make up 134 of the
            // 171.9 base total.
            result.Add(this.deviceCommissioningProgressWeightingCoefficientFactory.Create(uploadCommissioningStreamStep, 31));
            result.Add(this.deviceCommissioningProgressWeightingCoefficientFactory.Create(uploadDeviceSettingsStep, 60));
            result.Add(this.deviceCommissioningProgressWeightingCoefficientFactory.Create(setLastDownloadToProjectStep, 0.6));
            result.Add(this.deviceCommissioningProgressWeightingCoefficientFactory.Create(resetUserPasswordStep, 0.9));
            result.Add(this.deviceCommissioningProgressWeightingCoefficientFactory.Create(resetCommissioningStateStep, 0.1));
            // saveChangesStep is added a second time, as the same instance, with weight 6.7 after
            // the resets.
            result.Add(this.deviceCommissioningProgressWeightingCoefficientFactory.Create(saveChangesStep, 6.7));

            if (uploadProjectBackup)
            {
                result.Add(this.deviceCommissioningProgressWeightingCoefficientFactory.Create(exportProjectToDeviceOperationStep, 16));
            }

            // Added only under the same flag that was passed to the stream step factory.
            if (deleteApplicationData)
            {
                result.Add(this.deviceCommissioningProgressWeightingCoefficientFactory.Create(clearAppDataStep, 5));
            }

            // The final entry in every case: a full project integrity check with repair, weight
            // 22.
            result.Add(this.deviceCommissioningProgressWeightingCoefficientFactory.Create(projectIntegrityValidatorStep, 22));

            // The list is built synchronously and wrapped in a completed task.
            return Task.FromResult<IList<IProgressWeightingCoefficient>>(result);
        }
    }
}
