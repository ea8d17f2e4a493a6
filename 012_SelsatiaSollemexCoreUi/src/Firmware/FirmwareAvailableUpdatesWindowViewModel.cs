/*
 * Shows the firmware updates that fit the open project, one row per device main type, and runs the
 * updates the user marks. Initialize builds the rows from local and downloadable packages; the
 * open and close project events rebuild them. StartUpdates runs PerformUpdatesAsync on a worker
 * thread, and results reach the window through events raised via the dispatcher. If the project
 * holds devices of a selected main type, a backup comes first: the project is duplicated, the
 * original is renamed as the backup, and the copy takes the current name and is reopened. After a
 * backup, closing the dialog restarts the application instead of closing it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Threading;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.ProjectMetadata;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Projects.Operations;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Progress;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Types;
using log4net;
using Microsoft.Practices.ServiceLocation;
using Prism.Events;
using GptShutdownRequestEvent = Selsatia.Sollemex.Core.Contracts.GptShutdownRequestEvent;

namespace Selsatia.Sollemex.Core.Ui.Firmware
{
    using Exception = System.Exception;
    public class FirmwareAvailableUpdatesWindowViewModel : NotifyBindableBase, IFirmwareAvailableUpdatesWindowViewModel
    {
        /// <summary>
        /// Navigation target used after a restart or reopen; together with
        /// ProjectSettingsFirmwareTab it opens the project settings view on its firmware tab.
        /// </summary>
        private const string ProjectSettingsButtonControlName = "ProjectMasterData";
        private const string ProjectSettingsFirmwareTab = "2";
        /// <summary>
        /// Placeholders in the CreatingProjectBackupMessage resource text, replaced with the
        /// project's current name and its generated backup name.
        /// </summary>
        private const string ProjectBackupCurrentNameIdentifier = "{currentName}";
        private const string ProjectBackupBackupNameIdentifier = "{backupName}";
        /// <summary>
        /// Rows bound to the window. The ClosedProjectEvent subscription clears this list and
        /// Initialize refills it, so item instances do not survive a project close and reopen.
        /// </summary>
        private readonly SelsatiaObservableCollection<IFirmwareAvailableUpdateItemViewModel> availableUpdateItems = new SelsatiaObservableCollection<IFirmwareAvailableUpdateItemViewModel>();
        private readonly IBuildingAndDevicesViewConfiguration buildingAndDevicesViewConfiguration;
        private readonly Func<string, IEnumerable<IPackageInformation>, IFirmwareAvailableUpdateItemViewModel> firmwareAvailableUpdateItemViewModelCreator;
        private readonly Func<IProgress, IPackageInformation, IFirmwareProjectUpdateItem> firmwareProjectUpdateItemCreator;
        private readonly IFirmwareUpdatePackageCollection firmwareUpdatePackageCollection;
        private readonly IObvobexConfigurationValidator obvobexConfigurationValidator;
        private readonly IDispatcher dispatcher;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IProjectDuplicateService projectDuplicateService;
        private readonly Func<IProjectModel, IProjectOpenOperation> createProjectOpenOperation;
        private readonly ICloseProjectOperation closeProjectOperation;
        private readonly INavigationRequestPerformer navigationRequestPerformer;
        private readonly INavigationRequestCreator navigationRequestCreator;
        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        private readonly IFirmwareProjectUpdateService firmwareProjectUpdateService;
        private readonly Action requestShutDown;
        private readonly IPropertyValidator namePropertyValidator;
        private readonly Func<string, IDeviceType> createDeviceType;
        private readonly IProjectDevicePackageCollection projectDevicePackageCollection;
        private readonly ISyriTroCompatibilityValidator syriTroCompatibilityValidator;
        private readonly Func<bool, ICacheProjectPasswordContext> createBackupContext;
        private readonly INewWindowManager newWindowManager;
        private readonly IWorkbenchProjectsService projectService;
        private readonly IUpdateWorkbenchProjectService metadataProjectService;

        /// <summary>
        /// Starts as a no-op. RestartApplication swaps in a restart handler, which then swaps in a
        /// shutdown-retry handler, so each close request moves one step further.
        /// </summary>
        private Action closeDialog = () => { };
        /// <summary>
        /// The running update task. CanStartUpdates checks its status to block a second start, then
        /// disposes and clears it once it has finished.
        /// </summary>
        private Task performUpdate;

        public FirmwareAvailableUpdatesWindowViewModel(
            IFirmwareUpdatePackageCollection firmwareUpdatePackageCollection,
            IBuildingAndDevicesViewConfiguration buildingAndDevicesViewConfiguration,
            Func<string, IEnumerable<IPackageInformation>, IFirmwareAvailableUpdateItemViewModel> firmwareAvailableUpdateItemViewModelCreator,
            Func<IProgress, IPackageInformation, IFirmwareProjectUpdateItem> firmwareProjectUpdateItemCreator,
            IDevicesCollectionProvider devicesCollectionProvider,
            IFirmwareProjectUpdateService firmwareProjectUpdateService,
            IObvobexConfigurationValidator obvobexConfigurationValidator,
            IDispatcher dispatcher,
            IRepositoryFactory repositoryFactory,
            ICurrentProjectProvider currentProjectProvider,
            IProjectDuplicateService projectDuplicateService,
            Func<IProjectModel, IProjectOpenOperation> createProjectOpenOperation,
            ICloseProjectOperation closeProjectOperation,
            INavigationRequestPerformer navigationRequestPerformer,
            INavigationRequestCreator navigationRequestCreator,
            IEventAggregator eventAggregator,
            IPropertyValidator namePropertyValidator,
            INewWindowManager newWindowManager,
            Func<string, IDeviceType> createDeviceType,
            IProjectDevicePackageCollection projectDevicePackageCollection,
            ISyriTroCompatibilityValidator syriTroCompatibilityValidator,
            Func<bool, ICacheProjectPasswordContext> createBackupContext,
            IWorkbenchProjectsService projectService,
            IUpdateWorkbenchProjectService metadataProjectService
        )
        {
            this.firmwareUpdatePackageCollection = firmwareUpdatePackageCollection;
            // Both commands use lambdas, so they read fields when they run and may be created
            // before the fields are assigned.
            StartUpdatesCommand = new RelayCommand(_ => StartUpdates(), _ => CanStartUpdates());
            CloseDialogCommand = new RelayCommand(_ => closeDialog(), _ => true);
            this.buildingAndDevicesViewConfiguration = buildingAndDevicesViewConfiguration;
            this.firmwareAvailableUpdateItemViewModelCreator = firmwareAvailableUpdateItemViewModelCreator;
            this.firmwareProjectUpdateItemCreator = firmwareProjectUpdateItemCreator;
            this.obvobexConfigurationValidator = obvobexConfigurationValidator;
            this.dispatcher = dispatcher;
            this.repositoryFactory = repositoryFactory;
            this.currentProjectProvider = currentProjectProvider;
            this.projectDuplicateService = projectDuplicateService;
            this.createProjectOpenOperation = createProjectOpenOperation;
            this.closeProjectOperation = closeProjectOperation;
            this.navigationRequestPerformer = navigationRequestPerformer;
            this.navigationRequestCreator = navigationRequestCreator;
            this.namePropertyValidator = namePropertyValidator;
            this.createDeviceType = createDeviceType;
            this.projectDevicePackageCollection = projectDevicePackageCollection;
            this.syriTroCompatibilityValidator = syriTroCompatibilityValidator;
            this.createBackupContext = createBackupContext;
            this.projectService = projectService;
            this.metadataProjectService = metadataProjectService;
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.firmwareProjectUpdateService = firmwareProjectUpdateService;
            this.newWindowManager = newWindowManager;

            // Captures the event aggregator so the restart flow can publish a shutdown request
            // without keeping the aggregator as a field.
            requestShutDown = () => eventAggregator.GetEvent<GptShutdownRequestEvent>().Publish(new ShutdownEventArgs());

            // Builds the rows before subscribing, so the first list comes from the project open
            // when the view model is built.
            Initialize();

            // A closed project leaves no rows; an opened project triggers Reinitialize, which adds
            // rows again. This pair is what rebuilds the list when the backup closes and reopens
            // the project.
            eventAggregator.GetEvent<ClosedProjectEvent>().Subscribe(args => availableUpdateItems.Clear());
            eventAggregator.GetEvent<OpenedProjectEvent>().Subscribe(args => Reinitialize());
        }

        public event EventHandler ValidationStarted;

        public event EventHandler BackupStarted;

        public event EventHandler BackupFailed;

        public event EventHandler UpdateStarted;

        public event EventHandler UpdateSuccessful;

        public event EventHandler UpdateSuccessfulWithRestart;

        public event EventHandler UpdateSuccessfulRetryQuit;

        public event EventHandler UpdateSuccessfulWithQuit;

        public event EventHandler UpdateFailed;

        public ICommand StartUpdatesCommand { get; }

        public ICommand CloseDialogCommand { get; }

        public IObservableCollection<IFirmwareAvailableUpdateItemViewModel> AvailableUpdateItems => availableUpdateItems;

        /// <summary>
        /// Text shown while the backup runs, holding both the current name and the backup name.
        /// </summary>
        public string BackupMessage
        {
            get => Get<string>();
            private set => Set(value);
        }

        /// <summary>
        /// Per-device outcome of the last run, or one entry holding the backup error message when
        /// the backup failed.
        /// </summary>
        public IEnumerable<IFirmwareUpdateResultDetail> ResultDetails
        {
            get => Get<IEnumerable<IFirmwareUpdateResultDetail>>();
            private set => Set(value);
        }

        /// <summary>
        /// Evaluated again on each access, so it always reflects the current rows and their
        /// MarkedForUpdate flags, including rows rebuilt after a backup.
        /// </summary>
        private IEnumerable<IFirmwareAvailableUpdateItemViewModel> SelectedUpdateItems => AvailableUpdateItems.Where(availableUpdateItem => availableUpdateItem.MarkedForUpdate);

        private static readonly ILog Log = EnUsLogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private void StartUpdates()
        {
            ValidationStarted?.Invoke(this, EventArgs.Empty);
            // The cast selects the Task.Run overload for async delegates, so performUpdate
            // completes only when the whole async method has finished, which CanStartUpdates
            // relies on.
            performUpdate = Task.Run((Func<Task>)PerformUpdatesAsync);
        }

        private async Task PerformUpdatesAsync()
        {
            // Package models are read before the backup because the backup can rebuild the rows;
            // they are matched again later by PackageId.
            var updateItems = SelectedUpdateItems.Select(item => item.SelectedCatalogItem.Model).Distinct().ToArray();

            // Create project backup if necessary
            var backupResult = await CreateBackupIfNecessary(SelectedUpdateItems.Select(item => item.MainType).ToArray()).ConfigureAwait(false);

            // Success is tri-state: null means no backup was needed and true means a backup was
            // made and the working copy reopened. Either one lets the update go ahead; false stops
            // it.
            if (backupResult.Success != false)
            {
                // This method runs on a worker thread, so every event and property change is sent
                // through the dispatcher.
                dispatcher.Action(() => UpdateStarted?.Invoke(this, EventArgs.Empty));
                // Clears errors from a previous failed run before the new run starts.
                SelectedUpdateItems.ForEach(item => item.ErrorMessage = null);
                // The item sequence is lazy, so its side effects (disabling selection, reselecting
                // catalog items) happen only while the service enumerates it.
                var updateResult = await firmwareProjectUpdateService.UpdatePackages(CreateFirmwareUpdateProjectItems(updateItems)).ConfigureAwait(false);
                dispatcher.Action(() => ResultDetails = updateResult?.DeviceDetails?.Values);
                if (updateResult.Success)
                {
                    // A successful update that followed a backup needs a restart, so it raises a
                    // different event than an update with no backup.
                    if (backupResult.Success == true)
                    {
                        dispatcher.Action(() => UpdateSuccessfulWithRestart?.Invoke(this, EventArgs.Empty));
                    }
                    else
                    {
                        dispatcher.Action(() => UpdateSuccessful?.Invoke(this, EventArgs.Empty));
                    }
                }
                else
                {
                    dispatcher.Action(
                        () =>
                        {
                            foreach (var itemViewModel in AvailableUpdateItems)
                            {
                                // Each row gets the message of the device detail whose key type
                                // matches its main type, or null when no detail matches, so only
                                // failing rows show an error.
                                itemViewModel.ErrorMessage = updateResult.DeviceDetails?.Any(detail => detail.Key.Type.Equals(itemViewModel.MainType)) == true
                                    ? updateResult.DeviceDetails.SingleOrDefault(detail => detail.Key.Type.Equals(itemViewModel.MainType)).Value?.Message
                                    : null;
                            }

                            UpdateFailed?.Invoke(this, EventArgs.Empty);
                            ((RelayCommand)StartUpdatesCommand).RaiseCanExecuteChanged();
                            // Creating the update items disabled selection on every row;
                            // re-enabling it lets the user change the marks before retrying. On
                            // success selection stays disabled.
                            EnableSelection();
                        });
                }

                // Runs after both success and failure once a backup exists; it only arms the
                // restart for the next dialog close.
                if (backupResult.Success == true)
                {
                    RestartApplication();
                }
            }
            else
            {
                dispatcher.Action(() =>
                {
                    // Wraps the backup error text as the only result detail, so the window shows
                    // why nothing was updated.
                    ResultDetails = new[] { new FirmwareUpdateResultDetail(backupResult.Message, null, null) };
                    BackupFailed?.Invoke(this, EventArgs.Empty);
                    ((RelayCommand)StartUpdatesCommand).RaiseCanExecuteChanged();
                });
            }
        }

        private void RestartApplication()
        {
            // The first close opens the project in a new window and requests shutdown. If the
            // application is still running, the second close repeats the request, shows the retry
            // state, and after a delay reports the quit state.
            closeDialog = () =>
            {
                RestartApplicationAndTryShutDown();
                closeDialog = () =>
                {
                    requestShutDown();
                    dispatcher.Action(() => UpdateSuccessfulRetryQuit?.Invoke(this, EventArgs.Empty));
                    using (MouseCursor.Create())
                    {
                        // Started without awaiting; the cursor scope ends once the task has been
                        // queued.
                        Task.Run((Action)RetryShutDown).ConfigureAwait(false);
                    }
                };
            };
        }

        private void RetryShutDown()
        {
            // Blocks only this worker thread for 5000 ms before reporting the quit state again.
            Thread.Sleep(5000);
            dispatcher.Action(() => UpdateSuccessfulWithQuit?.Invoke(this, EventArgs.Empty));
        }

        private void RestartApplicationAndTryShutDown()
        {
            // Reads the project open at the time of the close, which after a backup is the working
            // copy.
            var currentProject = currentProjectProvider.GetCurrentOpenedProject();
            var navigationRequestParameters = new Dictionary<string, string> { { "SelectedTab", ProjectSettingsFirmwareTab } };
            var navigationRequest = navigationRequestCreator.CreateNavigationRequest(
                ProjectSettingsButtonControlName,
                "MiddleRegion",
                currentProject.Id,
                navigationRequestParameters);

            // The new window is opened before shutdown is requested, so the working copy reopens
            // on the firmware tab.
            OpenInNewWindow(currentProject, navigationRequest);
            requestShutDown();
            UpdateSuccessfulWithQuit?.Invoke(this, EventArgs.Empty);
        }

        private void OpenInNewWindow(IProjectModel projectModel, params INavigationRequest[] navigationRequests)
        {
            newWindowManager.OpenNewWindow(
                null,
                projectModel.Id,
                projectModel.EntityName,
                navigationRequests);
        }

        private void EnableSelection()
        {
            // Reverses the disabling done in CreateFirmwareUpdateProjectItems.
            AvailableUpdateItems.ForEach(item => item.SelectionEnabled = true);
        }

        /// <summary>
        /// Returns Success null when no device needs a backup, true when the backup was made and
        /// the working copy reopened, and false with a message on any failure. Any exception thrown
        /// here also becomes a false result.
        /// </summary>
        private async Task<ResultWithMessage> CreateBackupIfNecessary(params string[] updateTypes)
        {
            // creating a backup is not necessary if there are no devices that can be updated
            try
            {
                // A backup is needed only if a physical device or a project device package has one
                // of the selected main types.
                if (IsBackupNecessary(updateTypes))
                {
                    using (var repository = repositoryFactory.CreateRepository())
                    {
                        var backupProject = currentProjectProvider.GetCurrentOpenedProject();
                        // The original's id is kept before closing so the entity can be fetched
                        // again after the close.
                        var backupId = backupProject.Id.Id;
                        var currentName = backupProject.EntityName;
                        // Computed before duplication, so it is checked only against the project
                        // names that exist at this point.
                        var backupName = CreateBackupName(repository, currentName);

                        dispatcher.Action(() => BackupMessage = Resources.Resources.CreatingProjectBackupMessage.Replace(
                                              ProjectBackupCurrentNameIdentifier, currentName).Replace(
                                              ProjectBackupBackupNameIdentifier, backupName));

                        dispatcher.Action(() => { BackupStarted?.Invoke(this, EventArgs.Empty); });
                        // The duplicate becomes the working copy; the original project stays as
                        // the backup.
                        var result = await projectDuplicateService.Execute(backupProject).ConfigureAwait(false);
                        if (result.Exception == null)
                        {
                            // The context is created with true for the close, rename and reopen
                            // steps; if the factory is null, using a null resource is allowed and
                            // nothing is disposed.
                            using (createBackupContext?.Invoke(true))
                            {
                                // A project that cannot be closed cannot be renamed and reopened,
                                // so the backup stops here with a failure.
                                if (!currentProjectProvider.CloseProject())
                                {
                                    return new ResultWithMessage
                                    {
                                        Success = false,
                                        Message = Resources.Resources.CreatingProjectBackupFailedToCloseBackupMessage
                                    };
                                }

                                closeProjectOperation.Execute(backupProject.Id);
                                var projectId = result.ProjectId;
                                // The original is fetched again by id after closing, so the rename
                                // works on the stored entity and not the object held before.
                                backupProject = this.projectService.Get(backupId);

                                // update display name when creating backup
                                this.metadataProjectService.ModifyProject(
                                                         project => { project.EntityName = backupName; },
                                                         backupProject);
                                // The duplicate takes the original's name, so the user goes on
                                // working under the same name while the renamed original keeps the
                                // pre-update state.
                                var currentProject = this.projectService.Get(projectId);

                                // update display name when creating backup
                                this.metadataProjectService.ModifyProject(
                                                         project => { project.EntityName = currentName; },
                                                         currentProject);

                                // Starts as failure, so if OpenProject does not assign it, the
                                // backup is reported as failed.
                                ResultWithMessage openProjectResult = new ResultWithMessage { Success = false};
                                // Opening and navigating go through the dispatcher helper instead
                                // of running on this worker thread.
                                Universal.Helper.Dispatch.Action(
                                    () =>
                                    {
                                        openProjectResult = OpenProject(currentProject);
                                    },
                                    DispatcherPriority.Normal,
                                    false);
                                return openProjectResult;
                            }
                        }

                        // Reached only when the duplication reported an exception; its message is
                        // added after the resource text.
                        return new ResultWithMessage
                        {
                            Success = false,
                            Message = Resources.Resources.CreatingProjectBackupFailedMessage + "\n" + result.Exception.Message
                        };
                    }
                }

                return new ResultWithMessage
                {
                    Success = null,
                    Message = "No backup necessary."
                };
            }
            catch (Exception ex)
            {
                return new ResultWithMessage { Success = false, Message = ex.Message };
            }
        }

        private bool IsBackupNecessary(params string[] updateTypes)
        {
            // Checks physical devices first and project device packages next, stopping at the
            // first match.
            return DeviceCollectionContainsAnyMainType(devicesCollectionProvider.GetAllPhysicalDevices(), updateTypes)
                   || DeviceCollectionContainsAnyMainType(projectDevicePackageCollection, updateTypes);
        }

        private bool DeviceCollectionContainsAnyMainType(IEnumerable<IPackageData> deviceCollection, params string[] mainTypes)
        {
            return deviceCollection.Any(device =>
            {
                // The package id is turned into a device type and compared by main type. If the
                // factory is null the main type is null and the device never matches.
                var deviceMainType = createDeviceType?.Invoke(device.PackageId).MainType;
                return (deviceMainType != null && mainTypes.Contains(deviceMainType));
            });
        }

        private string CreateBackupName(
            IRepository repository,
            string currentName)
        {
            // Names of all projects in the repository, passed to the validator with the candidate
            // name.
            var projectNames = new HashSet<string>(
                repository.GetCollection<IProjectModel>(IdObject.GetChildCollectionUri(string.Empty, QualifiedName.Projects))
                    .Select(project => project.EntityName));

            return namePropertyValidator.CreateValidValue(
                projectNames,
                $"{currentName}({DateTime.Now.ToString("g", CultureInfo.CurrentUICulture)})");
        }

        private ResultWithMessage OpenProject(IProjectModel model)
        {
            // Opening needs the previous project to be closed; if one is still open, the failure
            // reuses the failed-to-close message.
            if (!this.currentProjectProvider.IsProjectOpen())
            {
                var projectOpenOperation = createProjectOpenOperation(model);
                // On a version mismatch the open operation handles it, then every project is
                // closed, so the backup fails with no project open.
                if (projectOpenOperation.VersionMatches)
                {
                    if (this.currentProjectProvider.OpenProject(model) == ProjectOpenResult.Success)
                    {
                        // Navigation runs only after a successful open, so it never targets a
                        // project that failed to load.
                        this.NavigateToProject(model);
                        Log.Debug($"Project opened [name:{model?.EntityName}, id:{model?.Id.Id}]");

                        return new ResultWithMessage { Success = true, Message = "Backup created." };
                    }

                    return new ResultWithMessage
                    {
                        Success = false,
                        Message = Resources.Resources.CreatingProjectBackupFailedToOpenWorkingCopyMessage
                    };
                }

                projectOpenOperation.HandleVersionMismatch(model);
                this.closeProjectOperation.Execute(null);

                return new ResultWithMessage
                {
                    Success = false,
                    Message = Resources.Resources.CreatingProjectBackupFailedWorkingCopyVersionMismatchMessage
                };
            }

            return new ResultWithMessage
            {
                Success = false,
                Message = Resources.Resources.CreatingProjectBackupFailedToCloseBackupMessage
            };
        }

        private void NavigateToProject(IProjectModel model)
        {
            // Three steps in order: default navigation for a newly opened project, then the
            // settings view in MiddleRegion, then the same view with SelectedTab set to the
            // firmware tab.
            ProjectNavigationHelper.PerformNavigationOnProjectOpen(this.navigationRequestPerformer, model?.Id);
            this.navigationRequestPerformer.PerformNavigation(ProjectSettingsButtonControlName, "MiddleRegion", model?.Id);
            var navigationRequestParameters = new Dictionary<string, string> { { "SelectedTab", ProjectSettingsFirmwareTab } };
            this.navigationRequestPerformer.PerformNavigationWithParameters(ProjectSettingsButtonControlName, "MiddleRegion", model?.Id, true, navigationRequestParameters);
        }

        /// <summary>
        /// An iterator: each row is disabled and matched as the service enumerates. A row yields an
        /// item only when exactly one selected package is in its catalog. For example, if packages
        /// A and B are selected and a row's catalog lists only A, the row yields A. If its catalog
        /// lists both, it is logged and skipped.
        /// </summary>
        private IEnumerable<IFirmwareProjectUpdateItem> CreateFirmwareUpdateProjectItems(IPackageInformation[] updateItems)
        {
            foreach (var availableUpdateItem in AvailableUpdateItems)
            {
                availableUpdateItem.SelectionEnabled = false;
                var items = updateItems.Where(item => availableUpdateItem.AvailableCatalogItems.Select(catalog => catalog.Model.PackageId).Contains(item.PackageId))
                    .ToArray();
                if (items.Length == 1)
                {
                    if (TryCreateFirmwareUpdateProjectItem(availableUpdateItem, items[0], out var updateProjectItem))
                    {
                        yield return updateProjectItem;
                    }
                }
                else if (items.Length > 1)
                {
                    Log.Debug($"The package {items[0]} was listed multiple times.");
                }
            }
        }

        private bool TryCreateFirmwareUpdateProjectItem(
            IFirmwareAvailableUpdateItemViewModel availableUpdateItem,
            IPackageInformation updateItem,
            out IFirmwareProjectUpdateItem createdFirmwareUpdateProjectItem)
        {
            // The catalog entry is selected again by PackageId, since the row may be a new
            // instance built after the backup, and the item is built from that entry and the row's
            // progress.
            availableUpdateItem.SelectedCatalogItem = availableUpdateItem.AvailableCatalogItems.FirstOrDefault(item => item.Model.PackageId == updateItem.PackageId);
            if (availableUpdateItem.SelectedCatalogItem != null)
            {
                createdFirmwareUpdateProjectItem = firmwareProjectUpdateItemCreator(availableUpdateItem.Progress, availableUpdateItem.SelectedCatalogItem.Model);
            }
            else
            {
                createdFirmwareUpdateProjectItem = null;
                Log.Error($"Firmware update {updateItem.PackageId} was is not available anymore after project backup.");
            }

            // False only when the package is no longer in the row's catalog; the caller then
            // yields nothing for that row.
            return createdFirmwareUpdateProjectItem != null;
        }

        private bool CanStartUpdates()
        {
            // A finished task (completed, faulted or canceled) is disposed and cleared, so the
            // next check uses the plain selection test. Running or waiting tasks block a new
            // start.
            if (performUpdate != null)
            {
                switch (performUpdate.Status)
                {
                    case TaskStatus.RanToCompletion:
                    case TaskStatus.Faulted:
                    case TaskStatus.Canceled:
                        Log.Debug("The update firmware packages has finished and will be disposed.");
                        performUpdate.Dispose();
                        performUpdate = null;
                        return SelectedUpdateItems.Any();
                    case TaskStatus.Created:
                    case TaskStatus.WaitingForActivation:
                    case TaskStatus.WaitingToRun:
                    case TaskStatus.WaitingForChildrenToComplete:
                        Log.Debug("The update firmware packages was created and is waiting for execution.");
                        return false;
                    default:
                        return false;
                }
            }

            return SelectedUpdateItems.Any(item => item.MarkedForUpdate);
        }

        private void Initialize()
        {
            // Configured with an empty string before Systems is read; only packages whose system
            // type is active get through.
            buildingAndDevicesViewConfiguration.Configure(string.Empty);
            var activatedSystemTypes = buildingAndDevicesViewConfiguration.Systems.ToArray();
            // Local packages also exclude special device packages; both lists must pass the
            // configuration validator and the project-type compatibility check.
            var localPackages = firmwareUpdatePackageCollection.LocalPackages.Where(package => LocalPackageFilter(activatedSystemTypes, package)).ToArray();
            var downloadablePackages = firmwareUpdatePackageCollection.DownloadablePackages.Where(package => OnlinePackageFilter(activatedSystemTypes, package)).ToArray();

            // One entry per distinct main type: local packages first, then downloadable ones.
            // Their order sets the row order.
            var allTypes = localPackages.Select(package => createDeviceType?.Invoke(package.Type).MainType)
                .Concat(downloadablePackages.Select(package => createDeviceType?.Invoke(package.Type).MainType)).Distinct().ToArray();
            for (var i = 0; i < allTypes.Length; i++)
            {
                var mainType = allTypes[i];
                // A local package is preferred over a downloadable one. The package is used only
                // to decide whether to build a row.
                var updatePackage = localPackages.FirstOrDefault(pack => mainType.Equals(createDeviceType?.Invoke(pack.Type).MainType))
                                     ?? (IPackageInformation)downloadablePackages.FirstOrDefault(pack => mainType.Equals(createDeviceType?.Invoke(pack.Type).MainType));
                if (updatePackage != null)
                {
                    var item = firmwareAvailableUpdateItemViewModelCreator(
                        mainType,
                        firmwareUpdatePackageCollection.Where(package => FirmwareIsCompatible(mainType, package)).Distinct());
                    availableUpdateItems.Add(item);
                }
                else
                {
                    Log.Warn($"Failed to create view model for {mainType}.");
                }
            }
        }

        private bool OnlinePackageFilter(SystemTypeEnum[] activatedSystemTypes, IDownloadablePackage package) =>
            activatedSystemTypes.Contains(package.SystemType) && obvobexConfigurationValidator.ShouldShow(package) && syriTroCompatibilityValidator.IsDownloadablePackageModelCompatibleToProjectType(package);

        private bool LocalPackageFilter(SystemTypeEnum[] activatedSystemTypes, IPackageDeviceModel package) =>
            activatedSystemTypes.Contains(package.SystemType) && !package.IsSpecialDevicePackage && obvobexConfigurationValidator.ShouldShow(package) && syriTroCompatibilityValidator.IsDeviceModelCompatibleToProjectType(package);

        /// <summary>
        /// True when the package has the given main type and passes the compatibility check for its
        /// own kind, local device model or downloadable package; any other package kind is
        /// rejected.
        /// </summary>
        private bool FirmwareIsCompatible(string mainType, IPackageInformation package)
        {
            if (mainType.Equals(createDeviceType?.Invoke(package.Type).MainType))
            {
                if (package is IPackageDeviceModel packageDeviceModel && syriTroCompatibilityValidator.IsDeviceModelCompatibleToProjectType(packageDeviceModel))
                {
                    return true;
                }

                if (package is IDownloadablePackage downloadablePackage && syriTroCompatibilityValidator.IsDownloadablePackageModelCompatibleToProjectType(downloadablePackage))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Adds rows without clearing; clearing is done by the ClosedProjectEvent subscription. The
        /// property change is raised through the dispatcher so bindings refresh.
        /// </summary>
        private void Reinitialize()
        {
            Initialize();
            dispatcher.Action(() => RaisePropertyChanged(nameof(AvailableUpdateItems)));
        }

        /// <summary>
        /// Result of the backup and open steps: Success is true, false or null (no backup needed),
        /// and Message holds the text shown on failure.
        /// </summary>
        private class ResultWithMessage
        {
            public bool? Success { get; set; }

            public string Message { get; set; }
        }
    }
}
