/*
 * Decides whether user data stored on a connected device should be merged into the local project,
 * and runs the registered mergers when it should. CheckAndExecuteMerge proceeds only when a sub
 * device has a verified application type. It then opens a user data repository over the device's
 * pooled connection, rejects device data that is newer than the local data model, and merges only
 * if the device data changed since the last sync. The user confirms the merge in a dialog unless a
 * feature flag skips that step. Hierarchical mergers receive a view filtered to this device's
 * entities, while visualization-master mergers run only when a sub device is visu master and see
 * all user data; all of them write into one repository that is saved once at the end.
 */
namespace Selsatia.Sollemex.Core.Project.Merge
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Threading.Tasks;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.GdsApi;
    using Selsatia.Sollemex.Core.Contracts.Package;
    using Selsatia.Sollemex.Core.Contracts.Projects.Merge;
    using Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.SmartIndex;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;
    using Selsatia.Sollemex.Resources;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Extensions;
    using Selsatia.Sollemex.Universal.Logging;
    using log4net;
    using Selsatia.Sollemex.Core.Contracts.Import;
    using Selsatia.Sollemex.Universal.Types;

    /// <summary>
    /// The <see cref="ProjectUserDataMergeController"/>
    /// </summary>
    public partial class ProjectUserDataMergeController : IProjectUserDataMergeController
    {
        private const string MigrateDataFromDevice = "MigrateDataFromDevice";

        private static readonly ILog Log = EnUsLogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly IRepositoryFactory repositoryFactory;

        /// <summary>
        /// Builds a user data repository from a project id and a device connection, and the
        /// controller disposes the result after each merge.
        /// </summary>
        private readonly Func<string, IStatefulDeviceConnection, IUserDataRepository> userDataRepositoryCreator;

        /// <summary>
        /// Mergers are selected by interface when a merge runs, so one that implements both merger
        /// interfaces runs in both groups.
        /// </summary>
        private readonly IEnumerable<IProjectUserDataMerger> mergers;

        private readonly IStatefulConnectionPool statefulConnectionPool;

        private readonly Func<IDialogBase> messageDialogCreator;

        private readonly IDevicesCollectionProvider devicesCollectionProvider;

        private readonly IViewController viewController;

        private readonly IFeatureService featureService;

        private readonly IComponentVersions componentVersions;

        private readonly IImportContext context;

        /// <summary>
        /// VerifyDevicesApplicationTypes requires at least one sub device to carry one of these
        /// types, otherwise no merge is attempted.
        /// </summary>
        private static readonly ApplicationType[] VerifiedApplicationTypes = new[]
        {
            ApplicationType.Visu
        };

        /// <summary>
        /// The _device project differs dialog
        /// </summary>
        private IDialogBase deviceProjectDiffersDialog;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectUserDataMergeController" /> class.
        /// </summary>
        /// <param name="repositoryFactory">The repository factory.</param>
        /// <param name="userDataRepositoryCreator">The user data repository creator.</param>
        /// <param name="mergers">The mergers.</param>
        /// <param name="statefulConnectionPool">The stateful connection pool</param>
        /// <param name="messageDialogCreator">The message dialog creator.</param>
        /// <param name="devicesCollectionProvider">The devices collection provider.</param>
        /// <param name="viewController">The view controller.</param>
        /// <param name="featureService">The Feature Service.</param>
        /// <param name="componentVersions">The component versions.</param>
        /// <param name="context">The smart index context.</param>
        public ProjectUserDataMergeController(
            IRepositoryFactory repositoryFactory,
            Func<string, IStatefulDeviceConnection, IUserDataRepository> userDataRepositoryCreator,
            IEnumerable<IProjectUserDataMerger> mergers,
            IStatefulConnectionPool statefulConnectionPool,
            Func<IDialogBase> messageDialogCreator,
            IDevicesCollectionProvider devicesCollectionProvider,
            IViewController viewController,
            IFeatureService featureService,
            IComponentVersions componentVersions,
            IImportContext context)
        {
            this.repositoryFactory = repositoryFactory;
            this.userDataRepositoryCreator = userDataRepositoryCreator;
            this.mergers = mergers;
            this.statefulConnectionPool = statefulConnectionPool;
            this.messageDialogCreator = messageDialogCreator;
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.viewController = viewController;
            this.featureService = featureService;
            this.componentVersions = componentVersions;
            this.context = context;
        }

        /// <summary>
        /// Implements the <see cref="IProjectUserDataMergeController.CheckAndExecuteMerge"/> .
        /// </summary>
        /// <param name="physicalDeviceModel">The physical device model.</param>
        /// <returns>User Data Merge Result.</returns>
        public async Task<ProjectUserDataMergeResultType> CheckAndExecuteMerge(IPhysicalDeviceModel physicalDeviceModel)
        {
            // When the feature is available, the flag is true and the confirmation dialog is
            // skipped. The query runs before the application type check, so it happens even when
            // no merge follows.
            bool hideDataMergeUserOption = await this.featureService.IsFeatureAvailable(physicalDeviceModel, FeatureEnum.MergeAfterCommissioning);

            if (this.VerifyDevicesApplicationTypes(physicalDeviceModel))
            {
                // Both usings dispose in reverse order, so the user repository is disposed before
                // the context scope created for this device.
                using (this.context.Create(physicalDeviceModel))
                using (IUserDataRepository userRepository =
                    this.userDataRepositoryCreator.Invoke(
                        physicalDeviceModel.Id?.GetProjectId(),
                        this.statefulConnectionPool?.GetConnection(physicalDeviceModel.DeviceId)))
                {
                    var componentVersion = this.componentVersions.DataModel;
                    var userDataVersion = await userRepository.GetDataModelVersion();
                    // Device data from a newer data model than the local component is never
                    // merged. For example, a local 3.1 against device 3.2 returns
                    // DataModelMismatch before any merger runs.
                    if (componentVersion < userDataVersion)
                    {
                        return ProjectUserDataMergeResultType.DataModelMismatch;
                    }

                    // This value is only used in the log messages.
                    DateTime lastModifiedOnDevice = await userRepository.GetLastModified().ConfigureAwait(false);
                    // Nothing is merged unless the device data changed after the device's last
                    // recorded sync.
                    if (await userRepository.IsModified(physicalDeviceModel.LastDataSync).ConfigureAwait(false))
                    {
                        Log.Info($"PROJECTDATASYNC: User data merge will be executed on '{physicalDeviceModel.EntityName}'. Device project last modified: {lastModifiedOnDevice} | Device last data synchronization: {physicalDeviceModel.LastDataSync}");

                        if (hideDataMergeUserOption)
                        {
                            Log.Info("Merge dialog is skipped due to device package flag.");
                        }

                        // The check short-circuits, so the dialog is shown only when the flag is
                        // false.
                        if (hideDataMergeUserOption || this.ShowDeviceProjectDiffersDialog(physicalDeviceModel))
                        {
                            // All mergers share one repository and changes are saved once. If a
                            // merger throws, SaveChanges is never reached and the repository is
                            // disposed without saving.
                            using (IRepository repository = this.repositoryFactory.CreateRepository())
                            {
                                foreach (var merger in this.mergers.OfType<IHierarchicalProjectUserDataMerger>())
                                {
                                    // Each hierarchical merger receives a fresh filtered view with
                                    // its own entity cache, all wrapping the same user repository.
                                    await merger.Execute(repository, CreateFilteredUserRepository(userRepository, physicalDeviceModel), physicalDeviceModel).ConfigureAwait(false);
                                }

                                if (this.IsVisualizationMaster(physicalDeviceModel, repository))
                                {
                                    foreach (var merger in this.mergers.OfType<IVisualizationMasterProjectUserDataMerger>())
                                    {
                                        // Unlike the hierarchical mergers, these receive the
                                        // unfiltered user repository.
                                        await merger.Execute(repository, userRepository, physicalDeviceModel).ConfigureAwait(false);
                                    }
                                }

                                repository.SaveChanges();
                            }
                        }
                    }
                    else
                    {
                        Log.Info($"User data merge was skipped on '{physicalDeviceModel.EntityName}'. Device project last modified: {lastModifiedOnDevice} | Device last data synchronization: {physicalDeviceModel.LastDataSync}");
                    }
                }
            }

            // Ok is also returned when the application types fail verification, when the device
            // data is unchanged, or when the user keeps the local data.
            return ProjectUserDataMergeResultType.Ok;
        }

        private IUserDataRepository CreateFilteredUserRepository(IUserDataRepository fullUserRepository, IPhysicalDeviceModel parentDevice)
        {
            return new FilteredUserDataRepositoryDecorator(fullUserRepository, parentDevice);
        }

        private bool IsVisualizationMaster(IPhysicalDeviceModel physicalDeviceModel, IRepository repository)
        {
            // The device counts as visualization master if any of its sub devices reports
            // IsVisuMaster.
            return repository.GetChildren<ISubDeviceModel>(physicalDeviceModel, QualifiedName.SubDevices).Any(subDevice => subDevice.IsVisuMaster);
        }

        /// <summary>
        /// Asks whether the data on the device replaces the local data of the project; true when the user takes the
        /// device's data. The commissioning popup, which the dialog covers, is opened again afterwards.
        /// </summary>
        /// <param name="physicalDeviceModel">The <see cref="IPhysicalDeviceModel"/> whose project differs.</param>
        /// <returns>If the device's data is to be merged.</returns>
        private bool ShowDeviceProjectDiffersDialog(IPhysicalDeviceModel physicalDeviceModel)
        {
            // The result comes from the command callbacks and is read after Show returns, so it
            // stays false unless the migrate command ran by then.
            var migrate = false;
            this.deviceProjectDiffersDialog = this.messageDialogCreator();
            this.deviceProjectDiffersDialog.Title = Resources.ProjectDiffersTitle;
            this.deviceProjectDiffersDialog.AutomationId = "deviceProjectDiffersDialog";
            this.deviceProjectDiffersDialog.AddCommand(x => migrate = true, Resources.MigrateDataFromDevice, true, "keepDeviceData");
            this.deviceProjectDiffersDialog.AddCommand(x => migrate = false, Resources.KeepLocalData, false, "keepObvobexData");
            this.deviceProjectDiffersDialog.Content = string.Format(Resources.ProjectDiffersContent, physicalDeviceModel.EntityName);
            this.deviceProjectDiffersDialog.Show();
            // The commissioning popup is reopened whichever choice the user made.
            this.viewController.OpenCommissioningPopup();
            return migrate;
        }

        /// <summary>
        /// Verifies if the application types of the physical device model are verified for a user project merge.
        /// </summary>
        /// <param name="physicalDeviceModel">The <see cref="IPhysicalDeviceModel"/>.</param>
        /// <returns>If application types are verified.</returns>
        private bool VerifyDevicesApplicationTypes(IPhysicalDeviceModel physicalDeviceModel)
        {
            // Passes when any sub device has any application type from VerifiedApplicationTypes.
            return this.devicesCollectionProvider.GetSubDevices<ISubDeviceModel>(physicalDeviceModel)
                .Any(
                    subDeviceModel => subDeviceModel.ApplicationTypes.Any(
                        at => VerifiedApplicationTypes.Any(vat => vat == at)));
        }

        /// <summary>
        /// Decorator to make a user datarepository behave as if it only contains entities of a device
        /// </summary>
        internal class FilteredUserDataRepositoryDecorator : IUserDataRepository
        {
            private readonly IUserDataRepository decoratedInstance;

            private readonly IPhysicalDeviceModel parentPhysicalDeviceModel;

            /// <summary>
            /// Built lazily on the first GetEntities or ContainsKey call and never refreshed
            /// afterwards, so later changes to the wrapped repository are not seen.
            /// </summary>
            private IDictionary<IIdObject, IServiceObject>? itemsOfDevice = null;

            public FilteredUserDataRepositoryDecorator(IUserDataRepository fullUserRepository, IPhysicalDeviceModel parentDevice)
            {
                this.parentPhysicalDeviceModel = parentDevice;
                this.decoratedInstance = fullUserRepository;
            }

            public void Dispose()
            {
                // Disposing the decorator also disposes the wrapped repository it shares with
                // other users.
                this.decoratedInstance.Dispose();
            }

            public Task<DateTime> GetLastModified()
            {
                return this.decoratedInstance.GetLastModified();
            }

            public Task<Version?> GetDataModelVersion()
            {
                return this.decoratedInstance.GetDataModelVersion();
            }

            public Task<Version?> GetApplicationVersion()
            {
                return this.decoratedInstance.GetApplicationVersion();
            }

            public async Task<IEnumerable<T>> GetEntities<T>()
                where T : IServiceObject
            {
                // Entities come from the filtered cache, so only those kept for this device are
                // returned, further narrowed by type.
                return (await this.GetEntityDictionary().ConfigureAwait(false)).Values.OfType<T>();
            }

            /// <summary>
            /// Associations are passed through unfiltered.
            /// </summary>
            public Task<IEnumerable<Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IAssociationLink>> GetAssociations()
            {
                return this.decoratedInstance.GetAssociations();
            }

            public async Task<bool> ContainsKey(IIdObject id)
            {
                // Presence is tested with the dictionary's key equality on IIdObject, against this
                // device's entities only.
                return (await this.GetEntityDictionary().ConfigureAwait(false)).ContainsKey(id);
            }

            public Task<IEnumerable<IServiceObject>> GetChildrenEntities(string uri)
            {
                // Child lookups always return an empty sequence, whatever the uri.
                return Task.FromResult<IEnumerable<IServiceObject>>(new IServiceObject[] { });
            }

            public Task<bool> IsModified(DateTime? lastDataSync)
            {
                return this.decoratedInstance.IsModified(lastDataSync);
            }

            private async Task<IDictionary<IIdObject, IServiceObject>> GetEntityDictionary()
            {
                if (this.itemsOfDevice == null)
                {
                    var items = await this.decoratedInstance.GetEntities<IServiceObject>().ConfigureAwait(false);
                    // Keeps the entities for which the device id's IsParentWithoutProject returns
                    // true. ToDictionary throws if two of the kept entities share an id.
                    this.itemsOfDevice = items.Where(i => this.parentPhysicalDeviceModel.Id!.IsParentWithoutProject(i.Id)).ToDictionary(entity => entity.Id);
                }

                return this.itemsOfDevice;
            }
        }
    }
}
