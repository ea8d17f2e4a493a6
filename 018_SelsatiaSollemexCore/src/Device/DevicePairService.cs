/*
 * Pairs a project's physical device model with a device found on the network and reports the
 * outcome as an IOperationResult. Execute picks the candidate in one of two ways: by the model's
 * DeviceId, or by filtering the discovered collection on type, live connection and existing
 * pairings, asking the user to choose when several remain. SelectDevice then checks authorization
 * over the pooled connection, builds a note configuration from firmware versions and the device's
 * stored project, and shows the note dialog. The dialog's answer can end the flow as a
 * cancellation, open firmware update or settings, or continue into the assigning dialog. Results
 * that are errors but not user cancellations are shown in a message dialog before Execute returns.
 */
namespace Selsatia.Sollemex.Core.Device
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Xml;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Discovery;
    using Selsatia.Sollemex.Core.Contracts.GdsApi;
    using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
    using Selsatia.Sollemex.Core.Contracts.Navigation;
    using Selsatia.Sollemex.Core.Contracts.Package;
    using Selsatia.Sollemex.Core.Contracts.Projects;
    using Selsatia.Sollemex.Resources;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.FeatureToggles;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Types;

    public class DevicePairService : IDevicePairService
    {
        /// <summary>
        /// Passed as the tab argument when navigating to the current project's settings after the
        /// user picks the update option in the note dialog.
        /// </summary>
        private const int ProjectSettingsFirmwareTab = 1;
        private readonly IDiscoveredDeviceCollection discoveredDeviceCollection;
        private readonly IStatefulConnectionPool connectionPool;
        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        /// <summary>
        /// Wraps the discovered collection in a query, so the Where and ToList calls in Execute run
        /// through the object this factory returns.
        /// </summary>
        private readonly Func<IEnumerable<IDiscoveredDeviceModel>, ICollectionQuery<IDiscoveredDeviceModel>> createQuery;
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly INavigationRequestPerformer navigationRequestPerformer;
        private readonly INavigationHistory navigationHistory;
        /// <summary>
        /// Each factory below is invoked once per use, so every dialog shown is a fresh instance
        /// built from the arguments of that call.
        /// </summary>
        private readonly Func<IEnumerable<IDiscoveredDeviceModel>, ISelectDeviceDialogViewModel> createSelectDeviceDialog;
        private readonly Func<DevicePairingNoteConfiguration, IDevicePairNoteDialogViewModel> createCommissioningNoteDialog;
        private readonly Func<IAssigningDeviceDialogViewModel> createAssigningDeviceDialog;
        private readonly Func<IDialogBase> messageDialogCreator;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IViewController viewController;

        public DevicePairService(
            Func<IEnumerable<IDiscoveredDeviceModel>, ISelectDeviceDialogViewModel> selectDeviceDialog,
            IDiscoveredDeviceCollection discoveredDeviceCollection,
            IStatefulConnectionPool connectionPool, IDevicesCollectionProvider devicesCollectionProvider,
            Func<IDialogBase> messageDialogCreator,
            Func<DevicePairingNoteConfiguration, IDevicePairNoteDialogViewModel> createCommissioningNoteDialog,
            IRepositoryFactory repositoryFactory,
            IViewController viewController,
            Func<IAssigningDeviceDialogViewModel> createAssigningDeviceDialog,
            Func<IEnumerable<IDiscoveredDeviceModel>, ICollectionQuery<IDiscoveredDeviceModel>> createQuery,
            ICurrentProjectProvider currentProjectProvider,
            INavigationRequestPerformer navigationRequestPerformer,
            INavigationHistory navigationHistory)
        {
            this.createSelectDeviceDialog = selectDeviceDialog;
            this.discoveredDeviceCollection = discoveredDeviceCollection;
            this.connectionPool = connectionPool;
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.messageDialogCreator = messageDialogCreator;
            this.createCommissioningNoteDialog = createCommissioningNoteDialog;
            this.repositoryFactory = repositoryFactory;
            this.viewController = viewController;
            this.createAssigningDeviceDialog = createAssigningDeviceDialog;
            this.createQuery = createQuery;
            this.currentProjectProvider = currentProjectProvider;
            this.navigationRequestPerformer = navigationRequestPerformer;
            this.navigationHistory = navigationHistory;
        }

        /// <summary>
        /// Every access builds a new delegate, and every call creates a new message dialog with a
        /// single Close command marked as the commit action. The argument is formatted into the
        /// content text.
        /// </summary>
        private Func<string, IDialogBase> NoDeviceFoundDialog => (type) =>
        {
            var dialog = messageDialogCreator();
            dialog.Title = Resources.NoEligibleDeviceFoundTitle;
            dialog.Content = string.Format(Resources.NoEligibleDeviceFoundContent, type);
            dialog.Commands.Add(new MessageDialogCommand(action: dialog.Close, label: Resources.Close, isCommit: true));

            return dialog;
        };

        /// <summary>
        /// Same shape as NoDeviceFoundDialog. The argument is the error text shown to the user.
        /// </summary>
        private Func<string, IDialogBase> PairingErrorDialog => (error) =>
        {
            var dialog = messageDialogCreator();
            dialog.Title = Resources.ErrorPairingDeviceTitle;
            dialog.Content = string.Format(Resources.ErrorPairingDeviceContent, error);
            dialog.Commands.Add(new MessageDialogCommand(action: dialog.Close, label: Resources.Close, isCommit: true));

            return dialog;
        };

        /// <summary>
        /// Returns a cancellation result, with Error false, when the user backs out of the
        /// selection, password or note dialog. Returns an internal error when no candidate exists,
        /// and an "unknown error" internal error when SelectDevice yields null. SelectDevice yields
        /// null when no discovered device matched the id, when the selection dialog returned null,
        /// or when authorization was neither granted nor cancelled.
        /// </summary>
        public async Task<IOperationResult> Execute(IPhysicalDeviceModel physicalDeviceModel, DevicePairContext pairContext = DevicePairContext.General)
        {
            IDiscoveredDeviceModel discoveredDeviceModel;

            if (!string.IsNullOrEmpty(physicalDeviceModel?.DeviceId))
            {
                // FirstOrDefault yields null if the id is no longer in the discovered collection. This path also
                // skips the type, availability and already-paired filters, since the id fixes the
                // device.
                discoveredDeviceModel =
                    this.discoveredDeviceCollection.FirstOrDefault(d => d.Uid == physicalDeviceModel.DeviceId);
            }
            else
            {
                // Each candidate must pass all three filters in order: same Type as the model, a
                // pooled connection that reports IsOffline == false, and a Uid not already used by
                // a paired device.
                var filteredDevices = this.createQuery((IEnumerable<IDiscoveredDeviceModel>)this.discoveredDeviceCollection)
                    .Where(discoveredDeviceModel1 => MatchesDeviceType(discoveredDeviceModel1, physicalDeviceModel))
                    .Where(this.WasRecentlyAvailable)
                    .Where(this.NotAlreadyPaired)
                    .ToList();

                if (FeatureToggle.Instance["DuplicateAvailableDevices"])
                {
                    // Repeats the whole list 16 times in its original order, so 2 devices become
                    // 32 entries. Even a single device becomes 16 entries, so the count check
                    // below always leads to the selection dialog while the toggle is on.
                    filteredDevices = Enumerable.Repeat(filteredDevices, 16).SelectMany(s => s).ToList();
                }

                if (!filteredDevices.Any())
                {
                    // The dialog is awaited before the error result returns, so the caller resumes
                    // only after the user closes it.
                    await NoDeviceFoundDialog(physicalDeviceModel?.ProductInformation.ProductName)
                        .ShowDialogAsync()
                        .ConfigureAwait(true);

                    return DevicePairServiceResult.CreateFromInternalError("No device found");
                }

                try
                {
                    // A single candidate is taken without asking the user. With more than one, the
                    // user's choice from the selection dialog is used.
                    if (filteredDevices.Count == 1)
                    {
                        discoveredDeviceModel = filteredDevices.First();
                    }
                    else
                    {
                        discoveredDeviceModel = await this.createSelectDeviceDialog((IEnumerable<IDiscoveredDeviceModel>)filteredDevices).ShowAsync().ConfigureAwait(true);
                    }
                }
                catch (TaskCanceledException taskCanceledException)
                {
                    return DevicePairServiceResult.CreateFromCancellation("select device cancelled", taskCanceledException);
                }
            }

            var result = await this.SelectDevice(physicalDeviceModel, discoveredDeviceModel, pairContext);

            // The property pattern fails for a null result, so the null case skips the dialog and
            // is turned into "unknown error" on the return line. Cancellation results have Error
            // false and are never shown.
            if (result is { Error: true, IsUserCancelled: false })
            {
                // Uses the GDS error text when the result is a device operation result carrying
                // one, and the generic not-available text otherwise.
                await PairingErrorDialog((result as IDeviceOperationResult)?.GdsError?.Text ?? Resources.DeviceNotAvailable)
                    .ShowDialogAsync();
            }

            return result ?? DevicePairServiceResult.CreateFromInternalError("unknown error");
        }

        private static bool MatchesDeviceType(IDiscoveredDeviceModel discoveredDeviceModel, IPhysicalDeviceModel physicalDeviceModel)
        {
            return discoveredDeviceModel.Type == physicalDeviceModel?.Type;
        }

        private bool NotAlreadyPaired(IDiscoveredDeviceModel discoveredDeviceModel)
        {
            // GetAllPairedDevices is queried again for each candidate. Null entries never match a
            // Uid, and an empty paired list lets every candidate through.
            return this.devicesCollectionProvider.GetAllPairedDevices()
                .All(p => p?.DeviceId != discoveredDeviceModel.Uid);
        }

        private bool WasRecentlyAvailable(IDiscoveredDeviceModel discoveredDevice)
        {
            // The comparison with false excludes both a missing pooled connection and a connection
            // whose IsOffline is true or null.
            return this.connectionPool.GetConnection(discoveredDevice.Uid)?.IsOffline == false;
        }
        
        /// <summary>
        /// Cancellation and failure are kept apart: Error marks failures, and IsUserCancelled marks
        /// flows the user stopped. Success holds only when neither flag is set and no exception is
        /// attached. Instances come only from the factory methods, because the constructor is
        /// private.
        /// </summary>
        internal class DevicePairServiceResult : IOperationResult
        {
            private DevicePairServiceResult()
            {
            }
            
            public bool Error { get; private set; }
            public string Message { get; private set; }
            public bool IsUserCancelled { get; private set; }
            public bool Success => !this.Error && !this.IsUserCancelled && this.Exception == null;
            public Exception Exception { get; private set; }
            internal static IOperationResult CreateSuccess(string message) => new DevicePairServiceResult() { Message = message };

            internal static DevicePairServiceResult CreateFromInternalError(string message) => new DevicePairServiceResult() { Error = true, Message = message };

            /// <summary>
            /// Error stays false, so Execute treats this result as a quiet exit with no error
            /// dialog, even when the caught TaskCanceledException is attached.
            /// </summary>
            internal static DevicePairServiceResult CreateFromCancellation(string message, TaskCanceledException taskCanceledException = null) => new DevicePairServiceResult() { Error = false, IsUserCancelled = true, Message = message, Exception = taskCanceledException };

            internal static DevicePairServiceResult CreateFromException(string message, Exception ex) => new DevicePairServiceResult() { Error = true, Message = message, Exception = ex };
        }

        /// <summary>
        /// Any exception from authorization, configuration building, the dialogs or pairing is
        /// caught below and returned as an error result carrying that exception.
        /// </summary>
        private async Task<IOperationResult> SelectDevice(IPhysicalDeviceModel model, IDiscoveredDeviceModel discoveredDeviceModel, DevicePairContext pairContext)
        {
            if (discoveredDeviceModel is not null)
            {
                try
                {
                    var connection = this.connectionPool.GetConnection(discoveredDeviceModel.Uid);

                    var authorizationResult = await connection.CheckAuthorizationAsync(true);
                    // Only an authorized and readable device continues. A cancelled password
                    // prompt becomes a cancellation, and any other outcome falls through to the
                    // null return.
                    if (authorizationResult.AuthorizedAndReadable)
                    {
                        var configuration = 
                            await CreatePairingNoteConfiguration(model, discoveredDeviceModel, connection, pairContext);

                        // When the configuration says no dialog is needed, the flow goes straight
                        // to the DeviceId check below.
                        if (configuration.ShowDialog)
                        {
                            var noteResult = await this.createCommissioningNoteDialog(configuration).ShowAsync();

                            if (noteResult == DevicePairNoteResult.Cancel)
                            {
                                return DevicePairServiceResult.CreateFromCancellation("Commissioning dialog was cancelled");
                            }

                            if (noteResult == DevicePairNoteResult.BackupDevice)
                            {
                                // Opens the firmware update view for the chosen device and the
                                // model's package. Pairing stops here as a cancellation.
                                this.viewController.ShowFirmwareUpdate(discoveredDeviceModel.Uid, model.PackageId);
                                return DevicePairServiceResult.CreateFromCancellation("Commissioning dialog was cancelled to manually backup the device data");
                            }

                            if (noteResult == DevicePairNoteResult.UpdateDevice)
                            {
                                this.NavigateToFirmwareSettings();
                                return DevicePairServiceResult.CreateFromCancellation("Commissioning dialog was cancelled to update the project device in firmware settings");
                            }
                        }

                        // A model that already has a DeviceId reached this point through the id
                        // lookup in Execute, so it is reported as paired without the assigning
                        // dialog.
                        if (!string.IsNullOrEmpty(model.DeviceId))
                        {
                            return DevicePairServiceResult.CreateSuccess("DeviceId was assigned and device is paired");
                        }

                        // The assigning dialog performs the pairing itself, and its result is
                        // returned unchanged.
                        return await this.createAssigningDeviceDialog().PairDeviceAsync(model, discoveredDeviceModel).ConfigureAwait(false);
                    }

                    if (authorizationResult.Canceled)
                    {
                        return DevicePairServiceResult.CreateFromCancellation("user has cancelled password dialog");
                    }
                }
                catch (Exception e)
                {
                    return DevicePairServiceResult.CreateFromException("unknown error", e);
                }
            }

            return null;
        }

        private void NavigateToFirmwareSettings()
        {
            // Navigates to the firmware tab of whichever project is current at call time.
            var currentProjectId = this.currentProjectProvider.GetCurrentProjectId();
            ProjectNavigationHelper.PerformNavigationToProjectSettings(this.navigationRequestPerformer, this.navigationHistory, currentProjectId, ProjectSettingsFirmwareTab);
        }

        /// <summary>
        /// Builds the data for the note dialog. Version comparison only happens in the
        /// Commissioning context, and the device's stored project is read only for models without a
        /// DeviceId. Failures from the connection, the XML conversion or the repository propagate
        /// to SelectDevice's catch.
        /// </summary>
        private async Task<DevicePairingNoteConfiguration> CreatePairingNoteConfiguration(IPhysicalDeviceModel model,
            IDiscoveredDeviceModel discoveredDeviceModel,
            IStatefulDeviceConnection statefulDeviceConnection,
            DevicePairContext pairContext)
        {
            var dialogViewModel = new DevicePairingNoteConfiguration();

            if (pairContext.Equals(DevicePairContext.Commissioning))
            {
                dialogViewModel.DialogTitle = Resources.DevicePairDialogHeaderCommissioning;
                // Example: template firmware 2.1 against device 2.0 sets upgrade needed. Equal
                // versions set neither flag.
                dialogViewModel.FirmwareUpgradeNeeded =
                    model.FirmwareVersion > discoveredDeviceModel.FirmwareVersion;
                dialogViewModel.FirmwareDowngradeNeeded =
                    model.FirmwareVersion < discoveredDeviceModel.FirmwareVersion;
            }
            else
            {
                dialogViewModel.DialogTitle = Resources.DevicePairDialogHeaderGeneral;
            }

            dialogViewModel.TemplateFirmwareVersion = model.FirmwareVersion.ToString();
            dialogViewModel.DeviceFirmwareVersion = discoveredDeviceModel.FirmwareVersion.ToString();
            dialogViewModel.DeviceMacAddress = discoveredDeviceModel.MacAddress;
            dialogViewModel.DeviceName = discoveredDeviceModel.EntityName;
            // True only for a commissioning upgrade on a MiaeIpc system, because the upgrade flag
            // is assigned only in the Commissioning branch.
            dialogViewModel.ShowAlarmSystemFirmwareUpdateMessage =
                dialogViewModel.FirmwareUpgradeNeeded && model.SystemType == SystemTypeEnum.MiaeIpc;

            if (string.IsNullOrEmpty(model.DeviceId))
            {
                // The device's stored configuration is read only for models that have no DeviceId,
                // which is the path that continues to the assigning dialog.
                var configurationResultWithIpc = await statefulDeviceConnection.GetDeviceConfigurationIpcAsync(isConfigModeActive: false, logHttpAccess: true);

                if (configurationResultWithIpc?.Success == true)
                {
                    var projectId = configurationResultWithIpc.Result?.ProjectId;

                    // A backup is offered only when the device reports a project id that is
                    // neither empty nor the string form of Guid.Empty.
                    dialogViewModel.ShowBackup = !string.IsNullOrEmpty(projectId) && projectId != Guid.Empty.ToString();

                    if (dialogViewModel.ShowBackup)
                    {
                        var configurationResultIpc = configurationResultWithIpc.Result;
                        // When the device reports a ObvobexProjectLoaded entry, its value decides
                        // whether a backup is offered. XmlConvert accepts "true", "false", "1" and
                        // "0" and throws on anything else, which the caller's catch turns into an
                        // error result. A missing entry keeps the backup offer.
                        if (configurationResultIpc?.Ipc?.TryGetValue("ObvobexProjectLoaded", out var isLoading) == true)
                        {
                            dialogViewModel.ShowBackup = XmlConvert.ToBoolean(isLoading);
                        }
                    }

                    if (dialogViewModel.ShowBackup)
                    {
                        // The repository is disposed as soon as the project name has been looked
                        // up.
                        using (var repository = this.repositoryFactory.CreateRepository())
                        {
                            // Picks the first project whose inner Id occurs as a substring of the
                            // device's project id string. ProjectName stays null when no project
                            // matches or the collection is null.
                            dialogViewModel.ProjectName = repository.GetCollection<IProjectModel>(IdObject.GetChildCollectionUri(string.Empty, QualifiedName.Cls))
                                ?.FirstOrDefault(p => projectId?.Contains(p.Id.Id) ?? false)?.EntityName;
                        }
                    }
                }
            }

            return dialogViewModel;
        }
    }
}
