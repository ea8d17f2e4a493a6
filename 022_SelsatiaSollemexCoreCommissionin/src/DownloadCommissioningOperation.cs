/*
 * Assembles the ordered list of progress-weighted steps for a commissioning download to one
 * physical device, without running any of them. The constructor only stores step factories, most
 * of them delegates that are invoked per call with the repository, the device model or the pooled
 * device connection. CreateSteps first builds every step object up front, passing some steps into
 * the factories of others, so that an encryption step wraps a fetcher step and the upload step
 * wraps a decryption step. It then wraps each step through a weighting provider obtained for the
 * device id, tags it with a progress group and appends it. Which optional blocks are appended
 * depends on the caller's flags, a firmware version comparison, one global feature toggle and
 * per-device features from the feature service, which count as unavailable when that service is
 * null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;
using Selsatia.Sollemex.Core.Commissioning.Interfaces;
using Selsatia.Sollemex.Core.Commissioning.ViewModels.ProgressGroups;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Universal.FeatureToggles;

namespace Selsatia.Sollemex.Core.Commissioning
{
    /// <summary>
    /// Fields are only read after construction and every step built by CreateSteps lives in locals,
    /// so one instance can produce step lists for different devices and repositories.
    /// </summary>
    internal class DownloadCommissioningOperation : IDownloadCommissioningOperation
    {
        /// <summary>
        /// Plain instances are used for validation, data creation, persisting changes, encryption,
        /// decryption, device resolution, features and connections; the rest are delegates, so
        /// their step factories are created per call with the device, repository or connection of
        /// that call.
        /// </summary>
        private readonly IValidationStepFactory _validationStepFactory;
        private readonly Func<IPhysicalDeviceModel, IDeviceSpecificValidationStepFactory> _deviceSpecificValidationStepFactory;
        private readonly Func<IStatefulDeviceConnection, IDeviceCommissioningStepFactory> _createDeviceCommissioningStepFactory;
        private readonly Func<IPhysicalDeviceModel, IRepository, IBackupIdentifierStepFactory> _createBackupIdentifierStepFactory;
        private readonly Func<IPhysicalDeviceModel, IRepository, IHashBasedDataMergeControllerStepFactory> _createHashBasedDataMergerStepFactory;
        private readonly Func<IPhysicalDeviceModel, ICommissioningSnapshotPersistenceStepFactory> _createCommissioningSnapshotPersistenceStepFactory;
        private readonly Func<IPhysicalDeviceModel, IAddSnapshotGuidFileToZipStepFactory> _createAddObvobexProjectFileToZipStepFactory;
        private readonly Func<IPhysicalDeviceModel, ICommissioningUploadGuidStepFactory> _createCommissioningUploadGuidStepFactory;
        private readonly Func<IPhysicalDeviceModel, IRepository, ISubDeviceSynchronizationOperationStepFactory> _createDeviceSynchronizationOperationStepFactory;
        private readonly Func<IPhysicalDeviceModel, IRepository, ICommissioningPlugInCompositeStepFactory> _createCommissioningPlugInCompositeStepFactory;
        private readonly Func<IRepository, ISaveChangesStepFactory> _createSaveChangesStepFactory;
        private readonly ICommissioningDataCreatorStepFactory _commissioningDataCreatorStepFactory;
        private readonly IPersistCommissioningChangesStepFactory _persistCommissioningChangesStepFactory;
        private readonly IDecryptionStepFactory _decryptCommissioningStreamStepFactory;
        private readonly IEncryptionStepFactory _encryptCommissioningStreamStepFactory;
        private readonly Func<IStatefulDeviceConnection, IPhysicalDeviceModel, IGetDeviceConfigurationStepFactory> _createGetDeviceConfigurationIpcStepFactory;
        private readonly Func<IStatefulDeviceConnection, IPhysicalDeviceModel, ISetDeviceConfigurationStepFactory> _createSetDeviceConfigurationStepFactory;
        private readonly Func<IRepository, ISaveNtpToProjectStepFactory> _createSetNtpToProjectStepFactory;
        /// <summary>
        /// The bool passed to this delegate is deleteApplicationData combined with the device's
        /// AppDataUpload feature, computed in CreateSteps.
        /// </summary>
        private readonly Func<IPhysicalDeviceModel, bool, IUploadCommissioningStreamStepFactory> _createUploadCommissioningStreamStepFactory;
        private readonly Func<IPhysicalDeviceModel, IUploadDeviceSettingsStepFactory> _createUploadDeviceSettingsStepFactory;
        private readonly Func<IPhysicalDeviceModel, IRepository, ISetLastDownloadToProjectStepFactory> _createSetLastDownloadToProjectStepFactory;
        private readonly Func<IPhysicalDeviceModel, IExportProjectToDeviceOperationStepFactory> _createExportProjectToDeviceOperationStepFactory;
        private readonly Func<IStatefulDeviceConnection, IPhysicalDeviceModel, IClearAppDataStepFactory> _createClearAppDataStepFactory;
        /// <summary>
        /// Invoked with the device id string to get the provider that turns each step into an
        /// IProgressWeightingCoefficient with a weight, description and progress group.
        /// </summary>
        private readonly Func<string, IDeviceCommissioningProgressWeightingFactory> _deviceCommissioningProgressWeightingCoefficientFactory;
        private readonly Func<IStatefulDeviceConnection, IAskForPasswordStepFactory> _createOpenDeviceStepFactory;
        private readonly Func<IRepository, IPhysicalDeviceModel, IResetUserPasswordStepFactory> _createResetUserPasswordStepFactory;
        private readonly Func<IRepository, IPhysicalDeviceModel, IResetCommissioningStateStepFactory> _createResetCommissioningStateStepFactory;
        private readonly Func<IProjectIntegrityStepFactory> _createProjectIntegrityStepFactory;
        private readonly Func<IPhysicalDeviceModel, IStatefulDeviceConnection, IFirmwareUpdateStepFactory> _createFirmwareUpdateStepFactory;
        private readonly Func<IPhysicalDeviceModel, IGetFirmwareStepFactory> _createDownloadFirmwareStepFactory;
        private readonly Func<IDiscoveredDeviceModel, IStatefulDeviceConnection, IWaitForMaintenanceStepFactory> _createWaitForMaintenanceStepFactory;
        /// <summary>
        /// Maps the device id to a discovered device model, whose firmware version is compared with
        /// the model's version and which the wait-for-maintenance step receives.
        /// </summary>
        private readonly IDeviceResolver _deviceResolver;
        private readonly IFeatureService _featureService;
        /// <summary>
        /// Supplies the device connection handed to every step that talks to the device directly:
        /// open, commissioning, configuration read and write, app data clearing, firmware update
        /// and waiting.
        /// </summary>
        private readonly IStatefulConnectionPool _connectionPool;
        private readonly Func<ICriticalCommissioningSectionStepFactory> _createCriticalSectionStepFactory;
        private readonly Func<IRepository, IDeviceProjectFetcherStepFactory> _createDeviceProjectFetcherStepFactory;
        private readonly Func<IPhysicalDeviceModel, IUpdateCommissioningSnapshotGuidFactory> _createUpdateCommissioningSnapshotGuid;

        #region Constructor

        /*
        This is the constructor for the DownloadCommissioningOperation class.
        The class is responsible for handling the commissioning process of a device to download.
        */
        public DownloadCommissioningOperation(IValidationStepFactory validationStepFactory,
            Func<IPhysicalDeviceModel, IDeviceSpecificValidationStepFactory> deviceSpecificValidationStepFactory,
            Func<IStatefulDeviceConnection, IDeviceCommissioningStepFactory> deviceCommissioningStepFactory,
            Func<IPhysicalDeviceModel, IRepository, ISubDeviceSynchronizationOperationStepFactory> deviceSynchronizationOperationStepFactory,
            Func<IPhysicalDeviceModel, IRepository, ICommissioningPlugInCompositeStepFactory> commissioningPlugInCompositeStepFactory,
            Func<IRepository, ISaveChangesStepFactory> saveChangesStepFactory, ICommissioningDataCreatorStepFactory commissioningDataCreatorStepFactory,
            Func<IStatefulDeviceConnection, IPhysicalDeviceModel, IGetDeviceConfigurationStepFactory> getDeviceConfigurationIpcStepFactory,
            Func<IStatefulDeviceConnection, IPhysicalDeviceModel, ISetDeviceConfigurationStepFactory> setDeviceConfigurationStepFactory,
            Func<IRepository, ISaveNtpToProjectStepFactory> setNtpToProjectStepFactory,
            Func<IPhysicalDeviceModel, bool, IUploadCommissioningStreamStepFactory> uploadCommissioningStreamStepFactory,
            Func<IPhysicalDeviceModel, IUploadDeviceSettingsStepFactory> uploadDeviceSettingsStepFactory,
            Func<IPhysicalDeviceModel, IRepository, ISetLastDownloadToProjectStepFactory> setLastDownloadToProjectStepFactory,
            Func<IPhysicalDeviceModel, IExportProjectToDeviceOperationStepFactory> exportProjectToDeviceOperationStepFactory,
            Func<IStatefulDeviceConnection, IPhysicalDeviceModel, IClearAppDataStepFactory> clearAppDataStepFactory,
            Func<string, IDeviceCommissioningProgressWeightingFactory> deviceCommissioningProgressWeightingCoefficientFactory,
            Func<IStatefulDeviceConnection, IAskForPasswordStepFactory> openDeviceStepFactory,
            Func<IRepository, IPhysicalDeviceModel, IResetUserPasswordStepFactory> resetUserPasswordStepFactory,
            Func<IRepository, IPhysicalDeviceModel, IResetCommissioningStateStepFactory> resetCommissioningStateStepFactory,
            Func<IProjectIntegrityStepFactory> projectIntegrityStepFactory,
            Func<IPhysicalDeviceModel, IStatefulDeviceConnection, IFirmwareUpdateStepFactory> firmwareUpdateStepFactory,
            Func<IPhysicalDeviceModel, IGetFirmwareStepFactory> downloadFirmwareStepFactory,
            Func<IDiscoveredDeviceModel, IStatefulDeviceConnection, IWaitForMaintenanceStepFactory> waitForMaintenanceStepFactory,
            IDeviceResolver deviceResolver, IFeatureService featureService, IStatefulConnectionPool connectionPool,
            Func<IPhysicalDeviceModel, IRepository, IHashBasedDataMergeControllerStepFactory> createHashBasedDataMergerStepFactory,
            Func<IPhysicalDeviceModel, ICommissioningSnapshotPersistenceStepFactory> createCommissioningSnapshotPersistenceStepFactory,
            Func<ICriticalCommissioningSectionStepFactory> createCriticalSectionStepFactory, IDecryptionStepFactory decryptCommissioningStreamStepFactory,
            Func<IRepository, IDeviceProjectFetcherStepFactory> createDeviceProjectFetcherStepFactory, IEncryptionStepFactory encryptCommissioningStreamStepFactory,
            Func<IPhysicalDeviceModel, IAddSnapshotGuidFileToZipStepFactory> createAddObvobexProjectFileToZipStepFactory,
            Func<IPhysicalDeviceModel, IUpdateCommissioningSnapshotGuidFactory> createUpdateCommissioningSnapshotGuid,
            Func<IPhysicalDeviceModel, ICommissioningUploadGuidStepFactory> createCommissioningUploadGuidStepFactory,
            Func<IPhysicalDeviceModel, IRepository, IBackupIdentifierStepFactory> createBackupIdentifierStepFactory, IPersistCommissioningChangesStepFactory persistCommissioningChangesStepFactory)
        {
            // Arguments are stored as given with no null checks. CreateSteps reaches most of them
            // through null-conditional calls, so a missing factory usually leaves its step null.
            // The weighting delegate is invoked directly, though, so it must be set.
            _validationStepFactory = validationStepFactory;
            _deviceSpecificValidationStepFactory = deviceSpecificValidationStepFactory;
            _createDeviceCommissioningStepFactory = deviceCommissioningStepFactory;
            _createDeviceSynchronizationOperationStepFactory = deviceSynchronizationOperationStepFactory;
            _createCommissioningPlugInCompositeStepFactory = commissioningPlugInCompositeStepFactory;
            _createSaveChangesStepFactory = saveChangesStepFactory;
            _commissioningDataCreatorStepFactory = commissioningDataCreatorStepFactory;
            _createGetDeviceConfigurationIpcStepFactory = getDeviceConfigurationIpcStepFactory;
            _createSetDeviceConfigurationStepFactory = setDeviceConfigurationStepFactory;
            _createSetNtpToProjectStepFactory = setNtpToProjectStepFactory;
            _createUploadCommissioningStreamStepFactory = uploadCommissioningStreamStepFactory;
            _createUploadDeviceSettingsStepFactory = uploadDeviceSettingsStepFactory;
            _createSetLastDownloadToProjectStepFactory = setLastDownloadToProjectStepFactory;
            _createExportProjectToDeviceOperationStepFactory = exportProjectToDeviceOperationStepFactory;
            _createClearAppDataStepFactory = clearAppDataStepFactory;
            _deviceCommissioningProgressWeightingCoefficientFactory = deviceCommissioningProgressWeightingCoefficientFactory;
            _createOpenDeviceStepFactory = openDeviceStepFactory;
            _createResetUserPasswordStepFactory = resetUserPasswordStepFactory;
            _createResetCommissioningStateStepFactory = resetCommissioningStateStepFactory;
            _createProjectIntegrityStepFactory = projectIntegrityStepFactory;
            _createFirmwareUpdateStepFactory = firmwareUpdateStepFactory;
            _createDownloadFirmwareStepFactory = downloadFirmwareStepFactory;
            _createWaitForMaintenanceStepFactory = waitForMaintenanceStepFactory;
            _deviceResolver = deviceResolver;
            _featureService = featureService;
            _connectionPool = connectionPool;
            _createHashBasedDataMergerStepFactory = createHashBasedDataMergerStepFactory;
            _createCommissioningSnapshotPersistenceStepFactory = createCommissioningSnapshotPersistenceStepFactory;
            _createAddObvobexProjectFileToZipStepFactory = createAddObvobexProjectFileToZipStepFactory;
            _createUpdateCommissioningSnapshotGuid = createUpdateCommissioningSnapshotGuid;
            _createCriticalSectionStepFactory = createCriticalSectionStepFactory;
            _decryptCommissioningStreamStepFactory = decryptCommissioningStreamStepFactory;
            _createDeviceProjectFetcherStepFactory = createDeviceProjectFetcherStepFactory;
            _encryptCommissioningStreamStepFactory = encryptCommissioningStreamStepFactory;
            _createCommissioningUploadGuidStepFactory = createCommissioningUploadGuidStepFactory;
            _createBackupIdentifierStepFactory = createBackupIdentifierStepFactory;
            _persistCommissioningChangesStepFactory = persistCommissioningChangesStepFactory;
        }
        #endregion

        /// <summary>
        /// Returns steps in the order they are appended; nothing runs here apart from the awaited
        /// feature queries. A step that consumes another step's output is always appended after its
        /// producer, and that list order is the only ordering the code expresses. A null step, or a
        /// null wrapper from the provider, is still added as a null entry, because each Add uses ?.
        /// only on the chained calls.
        /// </summary>
        public async Task<IList<IProgressWeightingCoefficient>> CreateSteps(IRepository repository, IPhysicalDeviceModel device, bool deleteApplicationData, bool uploadProjectBackup)
        {
            List<IProgressWeightingCoefficient> createSteps = new List<IProgressWeightingCoefficient>();

            // With a null device, resolver or pool, either a null id is passed or the call is
            // skipped, so the target is null and later factories receive that null unchanged.
            var targetDeviceForUpload = _deviceResolver?.GetDiscoveredDeviceById(device?.DeviceId);

            var targetDeviceConnectionForUpload = _connectionPool?.GetConnection(device?.DeviceId);

            // Queried once and used for both the upload flag and the clear-app-data decision, so
            // the two never disagree. If deleteApplicationData is true and AppDataUpload is
            // available, the upload step gets true and no clear step is added. If AppDataUpload is
            // unavailable, the upload step gets false and the clear step is appended instead.
            var deviceSupportsAppDataResetOnDownload = await DeviceSupportsAppDataResetOnDownload(device).ConfigureAwait(false);
            var deleteAppDataSupported = deviceSupportsAppDataResetOnDownload;

            // Each save-changes step comes from its own Create call, so every place in the list
            // that saves the repository holds a separate instance. Six use the invisible
            // commissioning change-log key, one uses the merged-data key with the device entity
            // name, and the post-download one passes false and an empty key.
            var saveChangesStepCommissioning = _createSaveChangesStepFactory?.Invoke(repository)?.Create(true, "ChangeLogInvisibleCommissioning");

            var saveChangesStepWebApp = _createSaveChangesStepFactory?.Invoke(repository)?.Create(true, "ChangeLogInvisibleCommissioning");

            // User projects are saved here as well as in the CommissioningPluginComposite (by its plugins)
            var saveChangesStepMerge = _createSaveChangesStepFactory?.Invoke(repository)?.Create(true, "ChangeLogInvisibleCommissioning");

            // Appended unconditionally after the pre-merge persistence step.
            var saveChangesStepCommissioningPostMergeForSnapshot = _createSaveChangesStepFactory?.Invoke(repository)?.Create(true, "ChangeLogInvisibleCommissioning");

            // Appended only when the device has PrepareCommissioningPackage, after the
            // snapshot-guid and zip steps.
            var saveChangesStepCommissioningPostMerge = _createSaveChangesStepFactory?.Invoke(repository)?.Create(true, "ChangeLogInvisibleCommissioning");

            // Appended only inside the post-commissioning merge block, with the description "Save
            // snapshot".
            var saveChangesStepPreMerge = _createSaveChangesStepFactory?.Invoke(repository)?.Create(true, "ChangeLogInvisibleCommissioning");

            // Save the post-merged data.
            var saveChangesStepUserData = _createSaveChangesStepFactory?.Invoke(repository)?.Create(true,
                "ChangeLogMergedDataFromDevice", new LocalizationElement(device?.EntityName, false));

            // Always appended last in the Merge group's fixed sequence, after the password and
            // commissioning-state resets.
            var saveChangesStepPostDownload = _createSaveChangesStepFactory?.Invoke(repository)?.Create(false, "");

            // This same instance is appended at the start of the list and again at the end of the
            // firmware block.
            var openDevice = _createOpenDeviceStepFactory?.Invoke(targetDeviceConnectionForUpload).Create();

            // The same validation instance is appended up to three times: in the preamble, after
            // the first merge has been saved, and as the merge-result check inside the
            // post-commissioning merge block.
            var validation = _validationStepFactory?.Create();

            var deviceSpecificValidationStepFactory = _deviceSpecificValidationStepFactory?.Invoke(device).Create();

            // Despite the variable name this is a step, not a factory. The same instance is
            // appended in the preamble and as the very last entry, so it brackets everything in
            // between.
            var criticalSectionStepFactory = _createCriticalSectionStepFactory?.Invoke().Create();

            var commissioning = _createDeviceCommissioningStepFactory?.Invoke(targetDeviceConnectionForUpload)?.Create();

            // The fetcher built with false feeds the first encryption chain. The one built with
            // true, below, feeds the second chain.
            var fetcherStepFactory = _createDeviceProjectFetcherStepFactory?.Invoke(repository)?.Create(false);

            // what was uploaded
            var stepReturningDataPackage = _encryptCommissioningStreamStepFactory?.Create(fetcherStepFactory);

            // fetch project after upload
            var deviceProjectFetcherPostMergeDataForSnapshot = _createDeviceProjectFetcherStepFactory?.Invoke(repository)?.Create(true);
            // Second chain: the true-flagged fetcher feeds this encryption step, which feeds
            // mergeStepePreMerge and snapshotPersistenceForMergeStep. All four are appended only
            // in the post-commissioning merge block; otherwise they are built but left out of the
            // list.
            var mergedDataStreamCipherEncryptSnapshot = _encryptCommissioningStreamStepFactory?.Create(deviceProjectFetcherPostMergeDataForSnapshot);

            // The two persistence steps each take an encrypted stream step: this one takes the
            // first chain's stepReturningDataPackage, the next takes the second chain's output.
            var commissionResultSavingStep = _createCommissioningSnapshotPersistenceStepFactory?.Invoke(device)?.Create(stepReturningDataPackage, repository);
            var snapshotPersistenceForMergeStep = _createCommissioningSnapshotPersistenceStepFactory?.Invoke(device)?.Create(mergedDataStreamCipherEncryptSnapshot, repository);

            // Both hash-based merge steps are appended through CreateUserDataMerge. The first
            // merges the first chain's package in the Initializing group, and the second merges
            // the second chain's package in the Merge group.
            var mergeStepMergeCommissioningData = _createHashBasedDataMergerStepFactory?.Invoke(device, repository)?.Create(stepReturningDataPackage);
            var mergeStepePreMerge = _createHashBasedDataMergerStepFactory?.Invoke(device, repository)?.Create(mergedDataStreamCipherEncryptSnapshot);

            var backupIdentifierStep = _createBackupIdentifierStepFactory?.Invoke(device, repository)?.Create();

            // Appended through CreateSetDataToDevice, after the repair-only integrity step and the
            // first persist-changes step.
            var deviceSynchronizationStep = _createDeviceSynchronizationOperationStepFactory?.Invoke(device, repository)?.Create();

            // Appended through CreateSaveChanges, although it comes from the upload-guid factory
            // rather than the save-changes factory.
            var saveCommissioningUploadGuidLocalStepFactory = _createCommissioningUploadGuidStepFactory?.Invoke(device)?.Create(repository);

            var commissioningPlugInComposite = _createCommissioningPlugInCompositeStepFactory?.Invoke(device, repository)?.Create();

            // Consumes the plugin composite step and the device. Its output feeds the decryption
            // step, the pre-merge persistence step and the zip step, so the composite is appended
            // before it and all three consumers after it.
            var commissioningDataCreationStep = _commissioningDataCreatorStepFactory?.Create(commissioningPlugInComposite, device);

            // Despite its name, this is the decryption step wrapping the data creation step, and
            // the upload stream step reads from it.
            var deviceProjectFetcherPostMergeData = _decryptCommissioningStreamStepFactory?.Create(commissioningDataCreationStep);

            var persistStepPreMerge = _createCommissioningSnapshotPersistenceStepFactory?.Invoke(device)?.Create(commissioningDataCreationStep, repository);
            // Two separate snapshot-guid instances: the first is appended when
            // PrepareCommissioningPackage is available, and the second only if the
            // post-commissioning merge block runs as well.
            var setSnapshotGuidForFirstMergeStep = _createUpdateCommissioningSnapshotGuid?.Invoke(device).Create(repository);
            var setSnapshotGuidForSecondMergeStep = _createUpdateCommissioningSnapshotGuid?.Invoke(device).Create(repository);

            var addSnapshotGuidFileToZipStep =
                _createAddObvobexProjectFileToZipStepFactory?.Invoke(device).Create(commissioningDataCreationStep, repository);

            // Its result feeds both setDeviceConfiguration and setNtpStep. It is appended in the
            // preamble, ahead of both consumers.
            var getDeviceConfigurationIpc = _createGetDeviceConfigurationIpcStepFactory?.Invoke(targetDeviceConnectionForUpload, device).Create();

            var setDeviceConfiguration =
                _createSetDeviceConfigurationStepFactory?.Invoke(targetDeviceConnectionForUpload, device).Create(getDeviceConfigurationIpc);

            var setNtpStep = _createSetNtpToProjectStepFactory?.Invoke(repository).Create(getDeviceConfigurationIpc);

            // Example: deleteApplicationData true and AppDataUpload false give false here, so the
            // device is not asked to drop app data during upload and clearAppData is appended
            // later instead.
            var uploadCommissioningStream =
                _createUploadCommissioningStreamStepFactory?.Invoke(device, deleteApplicationData && deleteAppDataSupported)?
                .Create(deviceProjectFetcherPostMergeData);

            // Two separate instances from the same factory: this one is appended in Initializing
            // before device synchronization, the next one in Merge right after the upload.
            var mergeCommissioningChanges = _persistCommissioningChangesStepFactory?.Create();

            var mergeCommissioningData = _persistCommissioningChangesStepFactory?.Create();
            var uploadDeviceSettings = _createUploadDeviceSettingsStepFactory?.Invoke(device)?.Create();

            // Set last download on project entity.
            var setLastDownload = _createSetLastDownloadToProjectStepFactory?.Invoke(device, repository)?.Create();

            // Appended only when the device lacks InternalProjectBackup and the caller set
            // uploadProjectBackup.
            var exportProjectToDeviceOperation = _createExportProjectToDeviceOperationStepFactory?.Invoke(device)?.Create();

            // Appended only when deletion is requested and the device lacks AppDataUpload.
            var clearAppData = _createClearAppDataStepFactory?.Invoke(targetDeviceConnectionForUpload, device)?.Create();

            var resetUserPassword = _createResetUserPasswordStepFactory?.Invoke(repository, device)?.Create();

            var resetCommissioningState = _createResetCommissioningStateStepFactory?.Invoke(repository, device)?.Create();

            // Each integrity variant comes from a fresh delegate invocation. The runtime-critical
            // one is appended just before the device configuration is written, and the
            // validate-and-repair one is appended near the end as a warning-only check.
            var projectIntegrityStepRepair = _createProjectIntegrityStepFactory?.Invoke()?.CreateRepairOnly();
            var projectIntegrityStepRuntimeCritical = _createProjectIntegrityStepFactory?.Invoke()?.CreateRuntimeCritical();
            var projectIntegrityStepValidateAndRepair = _createProjectIntegrityStepFactory?.Invoke()?.CreateValidateAndRepair();

            // Built even when no firmware update is needed. Its output feeds both the update step
            // and the wait step, which are appended after it.
            var getFirmwareFile = _createDownloadFirmwareStepFactory?.Invoke(device).Create();
            var performFirmwareUpdate = _createFirmwareUpdateStepFactory?.Invoke(device, targetDeviceConnectionForUpload).Create(getFirmwareFile);
            var waitForMaintenance = _createWaitForMaintenanceStepFactory?.Invoke(targetDeviceForUpload, targetDeviceConnectionForUpload).Create(getFirmwareFile);

            // Called without a null check, so a missing delegate throws NullReferenceException
            // here; the provider itself is also used without ?. for most Adds.
            var provider = _deviceCommissioningProgressWeightingCoefficientFactory(device?.DeviceId);

            // Preamble appended on every call, before any firmware or commissioning work.
            createSteps.Add(provider.CreateDefault(openDevice));
            createSteps.Add(provider.CreateValidation(validation));
            createSteps.Add(provider.CreateDeviceSpecificValidation(deviceSpecificValidationStepFactory));
            createSteps.Add(provider.CreateDefault(getDeviceConfigurationIpc));
            createSteps.Add(provider.CreateDefault(criticalSectionStepFactory));

            // True only when the device and its FirmwareVersion are non-null and Equals returns
            // false. A null device or a null model version makes the left side null, and null ==
            // false is false, so the firmware block is skipped. Example: model version 2.1 against
            // discovered 2.0 adds the four firmware-group steps.
            if (device?.FirmwareVersion?.Equals(targetDeviceForUpload?.FirmwareVersion) == false)
            {
                // Fetches the firmware file that performFirmwareUpdate and waitForMaintenance were
                // built to consume.
                createSteps.Add(provider.CreateDefault(getFirmwareFile)?
                    .SetDescription("Uploading new firmware")?
                    .AddStepToProgressGroup(CommissioningProgressGroupEnum.FirmwareUpdate));
                createSteps.Add(provider.CreateFirmwareUpdate(performFirmwareUpdate)?
                    .SetDescription("Progress 4 :Uploading new firmware")?
                    .AddStepToProgressGroup(CommissioningProgressGroupEnum.FirmwareUpdate));
                // Receives the discovered device model, which may be null when the resolver found
                // nothing.
                createSteps.Add(provider.CreateWaitForMaintenance(waitForMaintenance)?
                    .SetDescription("Waiting for device to complete the firmware update")?
                    .AddStepToProgressGroup(CommissioningProgressGroupEnum.FirmwareUpdate));
                // Appends the open step again, this time tagged with the FirmwareUpdate group.
                createSteps.Add(provider?.CreateDefault(openDevice)?
                    .AddStepToProgressGroup(CommissioningProgressGroupEnum.FirmwareUpdate));
            }

            // snapshot
            createSteps.Add(provider.CreateCommissioning(commissioning)?.AddStepToProgressGroup(CommissioningProgressGroupEnum.Initializing));
            // First snapshot chain in dependency order: backup identifier, fetcher, encryption,
            // merge, persistence, then saving the merged user data and validating it.
            createSteps.Add(provider.CreateDefault(backupIdentifierStep)?.AddStepToProgressGroup(CommissioningProgressGroupEnum.Initializing));
            createSteps.Add(provider.CreateDefault(fetcherStepFactory)?.AddStepToProgressGroup(CommissioningProgressGroupEnum.Initializing));
            createSteps.Add(provider.CreateDefault(stepReturningDataPackage)?.AddStepToProgressGroup(CommissioningProgressGroupEnum.Initializing));
            createSteps.Add(provider.CreateUserDataMerge(mergeStepMergeCommissioningData)?.AddStepToProgressGroup(CommissioningProgressGroupEnum.Initializing));
            createSteps.Add(provider.CreateDefault(commissionResultSavingStep)?.AddStepToProgressGroup(CommissioningProgressGroupEnum.Initializing));
            createSteps.Add(provider.CreateSaveChanges(saveChangesStepUserData)?.AddStepToProgressGroup(CommissioningProgressGroupEnum.Initializing));
            createSteps.Add(provider.CreateValidation(validation)?.AddStepToProgressGroup(CommissioningProgressGroupEnum.Initializing));

            // It is required that projectIntegrityStepRepair should be executed as early as possible.
            createSteps.Add(provider.CreateDefault(projectIntegrityStepRepair)?.AddStepToProgressGroup(CommissioningProgressGroupEnum.Initializing));
            // First persist-changes instance, appended before the synchronization step that sends
            // data to the device.
            createSteps.Add(provider.CreateDefault(mergeCommissioningChanges)?.AddStepToProgressGroup(CommissioningProgressGroupEnum.Initializing));
            // Wrapped through CreateSetDataToDevice, the provider's helper for this step.
            createSteps.Add(provider.CreateSetDataToDevice(deviceSynchronizationStep)?.AddStepToProgressGroup(CommissioningProgressGroupEnum.Initializing));
            createSteps.Add(provider.CreateDefault(setNtpStep)?.AddStepToProgressGroup(CommissioningProgressGroupEnum.Initializing));

            // changes are saved after changes are applied to the device
            createSteps.Add(provider.CreateSaveChanges(saveChangesStepCommissioning)?.AddStepToProgressGroup(CommissioningProgressGroupEnum.Initializing));

            // save merge snapshot
            createSteps.Add(provider.CreateSaveChanges(saveCommissioningUploadGuidLocalStepFactory)?.AddStepToProgressGroup(CommissioningProgressGroupEnum.Initializing));

            // changes on snapshot
            createSteps.Add(provider.CreateSaveChanges(saveChangesStepWebApp)?.AddStepToProgressGroup(CommissioningProgressGroupEnum.Initializing));
            // The plugin composite must come before the data package step, which was built from
            // it, and before its own save step.
            createSteps.Add(provider.CreateGenerateData(commissioningPlugInComposite)?.AddStepToProgressGroup(CommissioningProgressGroupEnum.Initializing));
            createSteps.Add(provider.CreateSaveChanges(saveChangesStepMerge)?.AddStepToProgressGroup(CommissioningProgressGroupEnum.Initializing));
            // Appended through CreateDataPackage. Its output is later decrypted and uploaded.
            createSteps.Add(provider.CreateDataPackage(commissioningDataCreationStep)?.AddStepToProgressGroup(CommissioningProgressGroupEnum.Initializing));
            // Persists the commissioning data created from the plugin composite, before the
            // PrepareCommissioningPackage block.
            createSteps.Add(provider.CreateDefault(persistStepPreMerge)?.AddStepToProgressGroup(CommissioningProgressGroupEnum.Initializing));
            createSteps.Add(provider.CreateSaveChanges(saveChangesStepCommissioningPostMergeForSnapshot)?.AddStepToProgressGroup(CommissioningProgressGroupEnum.Initializing));

            // Each GetFeatureFromDevice call awaits the feature service again; results are not
            // cached, so this feature is queried a second time inside the merge block.
            if (await GetFeatureFromDevice(device, FeatureEnum.PrepareCommissioningPackage).ConfigureAwait(false))
            {
                // Updates the snapshot guid for the first merge.
                createSteps.Add(provider.CreateDefault(setSnapshotGuidForFirstMergeStep)?
                    .SetDescription("Update commissioning snapshot guid for 1st merge ")?
                    .AddStepToProgressGroup(CommissioningProgressGroupEnum.Initializing));

                // The zip step was built from commissioningDataCreationStep, which is already in
                // the list above.
                createSteps.Add(provider.CreateDefault(addSnapshotGuidFileToZipStep)?
                    .SetDescription("adding gpaproject.gds with commissioning snapshot guid to export zip")?
                    .AddStepToProgressGroup(CommissioningProgressGroupEnum.Initializing));

                createSteps.Add(provider.CreateSaveChanges(saveChangesStepCommissioningPostMerge)?
                    .AddStepToProgressGroup(CommissioningProgressGroupEnum.Initializing));
            }

            // Placed just before the device configuration write and the upload, after all
            // Initializing data steps.
            createSteps.Add(provider.CreateDefault(projectIntegrityStepRuntimeCritical)?.AddStepToProgressGroup(CommissioningProgressGroupEnum.Initializing));
            // Consumes getDeviceConfigurationIpc, which was appended in the preamble.
            createSteps.Add(provider.CreateDefault(setDeviceConfiguration)?.AddStepToProgressGroup(CommissioningProgressGroupEnum.Initializing));

            // Uses the generic Create with an explicit coefficient of 0.1 instead of a named
            // provider helper.
            createSteps.Add(provider.Create(deviceProjectFetcherPostMergeData, 0.1)?
                .AddStepToProgressGroup(CommissioningProgressGroupEnum.Initializing));
            // The only step in the Upload group; it consumes the decryption step appended just
            // above.
            createSteps.Add(provider.CreateUploadCommissioningStream(uploadCommissioningStream)?
                .SetDescription("uploading the project")?
                .AddStepToProgressGroup(CommissioningProgressGroupEnum.Upload));

            // Second persist-changes instance, the first entry of the Merge group.
            createSteps.Add(provider.CreateDefault(mergeCommissioningData)?.AddStepToProgressGroup(CommissioningProgressGroupEnum.Merge));
            // Appended through the provider's CreateUploadDeviceSettings helper.
            createSteps.Add(provider.CreateUploadDeviceSettings(uploadDeviceSettings)?.AddStepToProgressGroup(CommissioningProgressGroupEnum.Merge));
            createSteps.Add(provider.CreateDefault(setLastDownload)?.AddStepToProgressGroup(CommissioningProgressGroupEnum.Merge));
            createSteps.Add(provider.CreateDefault(resetUserPassword)?.AddStepToProgressGroup(CommissioningProgressGroupEnum.Merge));
            // The reset steps and the following save run for every device, whatever the feature
            // flags.
            createSteps.Add(provider.CreateDefault(resetCommissioningState)?.AddStepToProgressGroup(CommissioningProgressGroupEnum.Merge));
            createSteps.Add(provider.CreateSaveChanges(saveChangesStepPostDownload)?.AddStepToProgressGroup(CommissioningProgressGroupEnum.Merge));

            // Runs only when the caller asked for deletion and the upload step could not do it;
            // the two never both apply.
            if (deleteApplicationData && !deviceSupportsAppDataResetOnDownload)
            {
                createSteps.Add(provider.CreateClearAppData(clearAppData)?.AddStepToProgressGroup(CommissioningProgressGroupEnum.Merge));
            }

            // Requires the ApplyCommissioningPackage device feature and the global toggle
            // SkipPostCommissioningMerge being off. If either fails, the whole second snapshot
            // chain is left out.
            if (await GetFeatureFromDevice(device, FeatureEnum.ApplyCommissioningPackage).ConfigureAwait(false) && !FeatureToggle.Instance["SkipPostCommissioningMerge"])
            {
                // Starts the second chain in order: fetch, encrypt, merge, persist.
                createSteps.Add(provider.CreateDefault(deviceProjectFetcherPostMergeDataForSnapshot)?.SetDescription("Map the IConnectionCommand to stream ")?
                    .AddStepToProgressGroup(CommissioningProgressGroupEnum.Merge));
                createSteps.Add(provider.CreateDefault(mergedDataStreamCipherEncryptSnapshot)?.SetDescription("Encrypt project from device for snapshot and second merge")?
                    .AddStepToProgressGroup(CommissioningProgressGroupEnum.Merge));
                createSteps.Add(provider.CreateUserDataMerge(mergeStepePreMerge)?.SetDescription("Merge commissioning based created data like security information")?
                    .AddStepToProgressGroup(CommissioningProgressGroupEnum.Merge));
                createSteps.Add(provider.CreateDefault(snapshotPersistenceForMergeStep)?.SetDescription("Save merged commissioning data")?
                    .AddStepToProgressGroup(CommissioningProgressGroupEnum.Merge));

                // The same feature queried before the first merge, asked again here; its answer
                // decides whether the second snapshot-guid update runs.
                if (await GetFeatureFromDevice(device, FeatureEnum.PrepareCommissioningPackage).ConfigureAwait(false))
                {
                    createSteps.Add(provider.CreateDefault(setSnapshotGuidForSecondMergeStep)?
                        .SetDescription("Update commissioning snapshot guid for 2nd merge ")?
                        .AddStepToProgressGroup(CommissioningProgressGroupEnum.Merge));
                }

                // Uses saveChangesStepPreMerge, which is appended only here.
                createSteps.Add(provider.CreateSaveChanges(saveChangesStepPreMerge)?
                    .SetDescription("Save snapshot")?
                    .AddStepToProgressGroup(CommissioningProgressGroupEnum.Merge));
                // Third use of the shared validation instance, described as the merge-result
                // check.
                createSteps.Add(provider.CreateValidation(validation)?
                    .SetDescription("Validation of merge result")?
                    .AddStepToProgressGroup(CommissioningProgressGroupEnum.Merge));
            }

            // The backup export is added only when the device has no InternalProjectBackup feature
            // and the caller asked for it. With a null feature service the feature reads as false,
            // so the export follows uploadProjectBackup alone.
            if (!await GetFeatureFromDevice(device, FeatureEnum.InternalProjectBackup).ConfigureAwait(false) && uploadProjectBackup)
            {
                createSteps.Add(provider.CreateSaveProjectBackup(exportProjectToDeviceOperation)?
                    .SetDescription("Post commissioning backup")?
                    .AddStepToProgressGroup(CommissioningProgressGroupEnum.Merge));
            }

            // Described as warning only.
            createSteps.Add(provider.CreateDefault(projectIntegrityStepValidateAndRepair)?
                .SetDescription("Final validation step (warning only)")?
                .AddStepToProgressGroup(CommissioningProgressGroupEnum.Merge));
            // Closes the list with the same critical-section instance that was appended in the
            // preamble.
            createSteps.Add(provider.CreateDefault(criticalSectionStepFactory)?.AddStepToProgressGroup(CommissioningProgressGroupEnum.Merge));

            // Entries can be null where a factory or wrapper returned null.
            return createSteps;
        }

        private Task<bool> GetFeatureFromDevice(IPhysicalDeviceModel device, FeatureEnum feature)
        {
            // A null feature service yields a completed false task, so every feature-gated block
            // treats the feature as unavailable.
            return _featureService?.IsFeatureAvailable(device, feature) ?? Task.FromResult(false);
        }

        private Task<bool> DeviceSupportsAppDataResetOnDownload(IPhysicalDeviceModel physicalDeviceModel)
        {
            // Same lookup as GetFeatureFromDevice, fixed to AppDataUpload. A false result means
            // deletion must be done by the separate clear-app-data step.
            return _featureService?.IsFeatureAvailable(physicalDeviceModel, FeatureEnum.AppDataUpload) ?? Task.FromResult(false);
        }
    }
}
