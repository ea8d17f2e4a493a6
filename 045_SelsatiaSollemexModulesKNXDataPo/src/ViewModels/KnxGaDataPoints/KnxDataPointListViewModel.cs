/*
 * Keeps the editable list of KNX data points for one physical device and turns group addresses
 * dropped onto it into new data points. Once a project is open, LoadDataContext builds the view
 * models through a factory and subscribes to the list and to each item's group-address observers,
 * so the hint and the list view are raised again when items or styled values change. AddDataPoint
 * saves one prepared model under a derived logical name. Dropped group addresses go through
 * CanDrop, then CreateDataPoints and a dialog for addresses without size or type. Both paths
 * select the new points afterwards, and AddDataPoint also compares the license count status before
 * and after the save.
 */
namespace Selsatia.Sollemex.Modules.KNXDataPoint.ViewModels.KnxGaDataPoints
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using Core.Contracts;
    using Core.Contracts.DataPoints;
    using Core.Contracts.Device;
    using Core.Contracts.GdsApi;
    using Core.Contracts.Licensing;
    using Core.Contracts.User;
    using Core.Contracts.Validation;
    using Core.Ui.Interfaces;
    using Core.Ui.Interfaces.CopyPaste;
    using Core.Ui.Interfaces.DataPoints;
    using ConfigurationServiceClient.Contracts;
    using Contracts;
    using Interfaces;
    using Sollemex.Universal;
    using Sollemex.Universal.Collections;
    using Sollemex.Universal.Helper;
    using Sollemex.Universal.Infrastructure;
    using Sollemex.Universal.Interfaces;
    using Sollemex.Universal.Interfaces.DragDrop;
    using Sollemex.Universal.Interfaces.Helper;
    using Sollemex.Universal.Mvvm;
    using Sollemex.Universal.Types;
    using Sollemex.Universal.Types.DragDrop;
    using Model;
    using Prism.Events;
    using Properties;
    using ViewModels.GaInformations;

    public class KnxDataPointListViewModel :
            EditableDataPointListViewModelBase<IKnxDataPointViewModel>,
            IKnxDataPointListViewModel, IWeakEventListener
    {
        private readonly IDataPointProducer dataPointProducer;
        private readonly IKnxDataPointViewModelCollectionFactory knxDataPointViewModelFactory;
        private readonly IPropertyValidator nameValidator;
        private readonly IRepositoryFactory repositoryFactory;
        /// <summary>
        /// Created once in the constructor and reused for every drop. Its Content is rewritten each
        /// time CreateDataPointsFromGroupAddresses shows it.
        /// </summary>
        private readonly IDialogBase noDataPointTypeDialog;
        private readonly IGroupAddressStyleService styleService;
        private readonly IKnx2GdsTypeMapper typeMapper;
        private readonly IDeviceFeatureLicensingDialogFactory dialogFactory;
        private readonly IDeviceFeatureLicenseService deviceFeatureLicenseService;

        /// <summary>
        /// Registers this instance as a weak listener on each view model's ListenerGroupAddresses
        /// collection, so changes there arrive in ReceiveWeakEvent.
        /// </summary>
        private readonly IWeakCollectionChangeEventManagerProvider weakCollectionChangeEventManagerProvider =
            new WeakCollectionChangeEventManagerProvider();

        /// <summary>
        /// Returned through the ChannelProvider override for use by the base class.
        /// </summary>
        private IKnxGaChannelProvider knxGaChannelProvider;

        /// <summary>
        /// Most dependencies go straight to the base class. Only those that this class uses itself
        /// are kept in fields.
        /// </summary>
        public KnxDataPointListViewModel(
            IPhysicalDeviceModel physicalDeviceModel,
            IDataPointProducer dataPointProducer,
            ISelectionProvider<IKnxDataPointViewModel> selectedDataPointProvider,
            IRepositoryFactory repositoryFactory,
            IEventAggregator eventAggregator,
            IPropertyValidator nameValidator,
            IKnxDataPointViewModelCollectionFactory knxDataPointViewModelFactory,
            Func<IDataPointCapabilityGuard> createDataPointCapabilityGuard,
            Func<IDialogBase> messageDialogCreator,
            IGroupAddressStyleService styleService,
            IKnx2GdsTypeMapper typeMapper,
            IClipboard clipboard,
            ICurrentProjectProvider projectProvider,
            IDataPointOnlineMonitoringInformation dataPointOnlineMonitoringInformation,
            IStatefulConnectionPool gdsDeviceConnectionPool,
            IAsyncResultNotifier resultNotifier,
            ISelectionProvider<IDataPointModel> preSelectionProvider,
            IFocusSelectionBuffer selectionBuffer,
            IDataPointContext dataPointContext,
            Lazy<IResolveDataPointInvalidityService> resolveDataPointInvalidityService,
            IDataPointOnlineMonitoringService dataPointOnlineMonitoringService,
            IDeviceFeatureLicenseServiceFactory deviceFeatureLicenseServiceFactory,
            IDeviceFeatureLicensingDialogFactory dialogFactory,
            IConstraintsService constraintsService,
            IKnxGaChannelProvider knxGaChannelProvider,
            Func<IRepository, IEnumerable<IDataPointModel>, IDataPointService> createDataPointService)
            : base(
                physicalDeviceModel,
                createDataPointCapabilityGuard,
                selectedDataPointProvider,
                repositoryFactory,
                messageDialogCreator,
                eventAggregator,
                clipboard,
                dataPointProducer,
                projectProvider,
                dataPointOnlineMonitoringInformation,
                gdsDeviceConnectionPool,
                resultNotifier,
                preSelectionProvider,
                selectionBuffer,
                dataPointContext,
                resolveDataPointInvalidityService,
                dataPointOnlineMonitoringService,
                dialogFactory,
                deviceFeatureLicenseServiceFactory,
                constraintsService,
                createDataPointService)
        {
            this.knxDataPointViewModelFactory = knxDataPointViewModelFactory;
            this.nameValidator = nameValidator;
            this.dataPointProducer = dataPointProducer;
            this.repositoryFactory = repositoryFactory;
            this.styleService = styleService;
            this.typeMapper = typeMapper;
            this.dialogFactory = dialogFactory;
            this.knxGaChannelProvider = knxGaChannelProvider;

            // The creator is called once. A null result leaves the dialog unconfigured, because
            // the block below is guarded.
            this.noDataPointTypeDialog = messageDialogCreator();

            // Looked up by device and the Datapoints context. Its CountStatus is read before and
            // after an add to decide whether to show the license dialog.
            this.deviceFeatureLicenseService =
                deviceFeatureLicenseServiceFactory[physicalDeviceModel, DeviceFeatureLicenseContextType.Datapoints];

            // Both commands just close the dialog. CreateDataPointsFromGroupAddresses tells the
            // choice apart by comparing the returned command's Label with these two resource
            // strings.
            if (this.noDataPointTypeDialog != null)
            {
                this.noDataPointTypeDialog.Title = Resources.GroupAddressWithoutTypeInformation;
                this.noDataPointTypeDialog.Commands.Add(new MessageDialogCommand(this.noDataPointTypeDialog.Close, Resources.NoTypeInformationCreate, true));
                this.noDataPointTypeDialog.Commands.Add(new MessageDialogCommand(this.noDataPointTypeDialog.Close, Resources.NoTypeInformationSkip, false));
            }
        }

        /// <summary>
        /// Visible while the collection is null or empty, otherwise collapsed. It is raised after
        /// loading and on every change to the collection.
        /// </summary>
        public Visibility HintVisibility
        {
            get
            {
                if (this.DataPointViewModelCollection != null && this.DataPointViewModelCollection.Any())
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Format name under which the base class puts data point entries on the clipboard.
        /// </summary>
        protected override string ClipboardFormatString => "KnxDataPointUris";

        protected override IChannelProvider ChannelProvider => this.knxGaChannelProvider;

        /// <summary>
        /// Falls back to the default logical name for KnxDataPoint with "User" when EntityName is
        /// blank. That base name goes to the validator together with the set of logical names
        /// already in the list, and the validator derives the stored name from them.
        /// </summary>
        public void AddDataPoint(IKnxDataPointModel model)
        {
            // Read before the repository work so that ShowLicenseDialogIfNeeded can compare it
            // with the status after the save.
            DeviceFeatureQuantityStatus countStateBeforeAdd = this.deviceFeatureLicenseService.CountStatus;

            using (IRepository repository = this.repositoryFactory.CreateRepository())
            {
                string logicalName = string.IsNullOrWhiteSpace(model.EntityName)
                    ? LogicalNameDefaultMapping.GetLogicalName(EntityType.KnxDataPoint, "User")
                    : model.EntityName;

                model.LogicalName = this.nameValidator.CreateLogicalName(
                    new HashSet<string>(this.DataPointViewModelCollection.Select(dpViewModel => dpViewModel.Model.LogicalName)),
                    logicalName);

                repository.Create(model);

                // Saved before SelectDataPoints so the new Id is persisted when the selection is
                // applied.
                repository.SaveChanges("ChangeLogCreateKnxDataPoint");
                this.SelectDataPoints(model.Id);
            }

            this.ShowLicenseDialogIfNeeded(countStateBeforeAdd);
        }

        /// <summary>
        /// Only drag items that are ISerializedEntity are considered. With none, the drop is
        /// refused. Otherwise the source type of the first item decides.
        /// </summary>
        public DragDropOperations CanDrop(IDragDropOperationArgs operationRequest)
        {
            IList<ISerializedEntity> dragItems = operationRequest.GetDragItems<ISerializedEntity>().ToList();

            if (!dragItems.Any())
            {
                return DragDropOperations.None;
            }

            return this.CanDropTransferObjects(dragItems);
        }

        /// <summary>
        /// Only produces the model for this device. Naming and saving happen in AddDataPoint.
        /// </summary>
        public IKnxDataPointModel CreateNewModel()
        {
            return (IKnxDataPointModel)this.dataPointProducer.CreateKnxDatapoint(this.PhysicalDevice);
        }

        /// <summary>
        /// Does nothing while no project is open. The collection is assigned and subscribed before
        /// the hint is raised, so the hint reflects the loaded items.
        /// </summary>
        public override void LoadDataContext()
        {
            if (this.ProjectProvider.IsProjectOpen())
            {
                this.DataPointViewModelCollection = this.CreateDataPointViewModelCollection(this.PhysicalDevice);
                this.DataPointViewModelCollection.CollectionChanged += this.KnxDataPointViewModelsCollectionChanged;
                this.RaisePropertyChanged(() => this.HintVisibility);

                foreach (IKnxDataPointViewModel vm in this.DataPointViewModelCollection)
                {
                    // The weak listener covers observers added later, which ReceiveWeakEvent
                    // registers. The inner loop registers the observers that already exist, so a
                    // change of their StyledValue raises DataPointListCollectionView.
                    this.weakCollectionChangeEventManagerProvider.AddListener(vm.ListenerGroupAddresses, this);

                    foreach (IGroupAddressStyleObserver listener in vm.ListenerGroupAddresses)
                    {
                        // Local copy captured by the lambda below for this listener.
                        IGroupAddressStyleObserver observer = listener;
                        listener.CreateStatic(() => observer.StyledValue, info => this.RaisePropertyChanged(() => this.DataPointListCollectionView))
                            .Register(this);
                    }
                }

                this.AddLiveTimeFilterProperties();

                this.ShowBusyIndicator = false;

                // Pending preselected data points are applied only after loading has finished and
                // the busy indicator is off.
                if (this.PreSelectionProvider.SelectedItems.Any())
                {
                    this.TrySelectSingleDataPoint();
                }
            }
        }

        /// <summary>
        /// On an Add, each new group-address observer is registered for StyledValue changes, as in
        /// LoadDataContext. Any event then raises DataPointListCollectionView, and true is returned
        /// to report the event as handled.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (e is NotifyCollectionChangedEventArgs args && args.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (IGroupAddressStyleObserver styleObserver in args.NewItems)
                {
                    styleObserver.CreateStatic(() => styleObserver.StyledValue, info => this.RaisePropertyChanged(() => this.DataPointListCollectionView))
                        .Register(this);
                }
            }

            this.RaisePropertyChanged(() => this.DataPointListCollectionView);
            return true;
        }

        /// <summary>
        /// Delegates to the factory for the current PhysicalDevice.
        /// </summary>
        protected override ObservableCollection<IKnxDataPointViewModel> CreateDataPointViewModelCollection(IPhysicalDeviceModel device)
        {
            return this.knxDataPointViewModelFactory.CreateDataPointViewModelCollection(this.PhysicalDevice);
        }

        /// <summary>
        /// Empty input does nothing. A wait cursor stays up for the whole lookup, including any
        /// dialog and the creation. The points created are selected afterwards.
        /// </summary>
        protected override void CreateDataPoints(IList<ISerializedEntity> serializedServiceObjects)
        {
            if (serializedServiceObjects.Any())
            {
                using (MouseCursor.Create())
                {
                    using (var repository = this.repositoryFactory.CreateRepository())
                    {
                        // Ids the repository cannot resolve are skipped; every found group
                        // address becomes a data point.
                        var groupAddressInformationModels = serializedServiceObjects
                          .Select(o => repository.GetById<IGroupAddressInformationModel>(o.Id))
                          .Where(groupAddressInformationModel => groupAddressInformationModel != null)
                          .ToList();

                        // If none of the ids resolve, nothing is created and the selection is left
                        // as it was.
                        if (groupAddressInformationModels.Any())
                        {
                            IEnumerable<IDataPointModel> dataPointModels = this.CreateDataPointsFromGroupAddresses(groupAddressInformationModels);
                            this.SelectDataPoints(dataPointModels.Select(dataPoint => dataPoint.Id).ToArray());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds SelectedKnxDptString to the base live-filter properties, so changing a point's KNX
        /// type re-evaluates the filter.
        /// </summary>
        protected override void AddLiveTimeFilterProperties()
        {
            base.AddLiveTimeFilterProperties();

            this.AddLiveFilteringProperty("SelectedKnxDptString");
        }

        /// <summary>
        /// Returns a new list in input order. An address with both ObjectSize and DataPointTypeId
        /// empty is replaced by a copy that carries the default type's Id, and all others are kept
        /// as the same instance. For example, three addresses where only the second has neither
        /// value give three entries, of which only the second is a new copy.
        /// </summary>
        private static IList<IGroupAddressInformationModel> ReplaceGroupAddressesWithoutSizeWithDefaultType(
            IEnumerable<IGroupAddressInformationModel> groupAddressInformationModels,
            IKnxDataPointTypeInfo defaultDataPointType)
        {
            IList<IGroupAddressInformationModel> changedGroupAddresses = new List<IGroupAddressInformationModel>();

            foreach (IGroupAddressInformationModel model in groupAddressInformationModels)
            {
                if (string.IsNullOrEmpty(model.ObjectSize) &&
                    string.IsNullOrEmpty(model.DataPointTypeId))
                {
                    changedGroupAddresses.Add(new GroupAddressInformationModel(model.Id, model.EntityName, model.Value, model.ObjectSize, defaultDataPointType.Id, model.Description));
                }
                else
                {
                    changedGroupAddresses.Add(model);
                }
            }

            return changedGroupAddresses;
        }

        /// <summary>
        /// Compares the status captured before the add with the current one. The helper decides
        /// whether the change calls for the licensing dialog for this device.
        /// </summary>
        private void ShowLicenseDialogIfNeeded(DeviceFeatureQuantityStatus statusBefore)
        {
            DeviceFeatureQuantityStatus statusAfter = this.deviceFeatureLicenseService.CountStatus;

            if (DeviceFeatureQuantityStatusDialogHelper.IsShowDialogNeeded(statusBefore, statusAfter))
            {
                this.dialogFactory.ShowDialog(this.PhysicalDevice, DeviceFeatureLicenseContextType.Datapoints);
            }
        }

        /// <summary>
        /// Only the first item is inspected, and it is cast to ISerializedServiceObject. If it came
        /// from a GroupAddressInformationViewModel, both Copy and Move are offered for the whole
        /// selection.
        /// </summary>
        private DragDropOperations CanDropTransferObjects(IList<ISerializedEntity> multiSelectTransferObject)
        {
            if (((ISerializedServiceObject)multiSelectTransferObject.First()).SourceType ==
                      nameof(GroupAddressInformationViewModel))
            {
                return DragDropOperations.Copy | DragDropOperations.Move;
            }

            return DragDropOperations.None;
        }

        /// <summary>
        /// Addresses lacking both size and type trigger the dialog. Its answer decides whether they
        /// are created with the default type, dropped, or passed on unchanged. Then the producer
        /// creates data points for whatever remains.
        /// </summary>
        private IEnumerable<IDataPointModel> CreateDataPointsFromGroupAddresses(IList<IGroupAddressInformationModel> groupAddressInformationModels)
        {
            IKnxDataPointTypeInfo defaultDataPointType = this.typeMapper.GetDefaultDatapointType();

            // Materialized with ToList so that the dialog text and the later Except work on the
            // same fixed set.
            IEnumerable<IGroupAddressInformationModel> changedGroupAddressInformationModels =
                groupAddressInformationModels.Where(g => string.IsNullOrEmpty(g.ObjectSize) && string.IsNullOrEmpty(g.DataPointTypeId)).ToList();

            if (changedGroupAddressInformationModels.Any())
            {
                // The content starts with the formatted header naming the default type. Each
                // address is then appended on its own line as "EntityName (styled address)".
                this.noDataPointTypeDialog.Content = changedGroupAddressInformationModels.Aggregate(
                string.Format(Resources.NoTypeInformationContent + Environment.NewLine, defaultDataPointType.DataTypeKnxString),
                (current, groupAddress) => current + (Environment.NewLine + groupAddress.EntityName + " (" +
                                                     this.styleService.GetStyledGroupAddress(groupAddress.Value) + ")"));

                Task<MessageDialogCommand> dialogCommandResult;

                using (MouseCursor.Create())
                {
                    dialogCommandResult = this.noDataPointTypeDialog.ShowDialogAsync();
                }

                // A null command result ends the drop with an empty list, so nothing is created or
                // selected.
                if (dialogCommandResult.Result == null)
                {
                    return new List<IDataPointModel>();
                }

                MessageDialogCommand command = dialogCommandResult.Result;

                // "Create" swaps in copies with the default type, and "Skip" removes the typeless
                // addresses. A command with any other label leaves the list as it was.
                if (command.Label.Equals(Resources.NoTypeInformationCreate))
                {
                    groupAddressInformationModels = ReplaceGroupAddressesWithoutSizeWithDefaultType(
                        groupAddressInformationModels,
                        defaultDataPointType);
                }
                else if (command.Label.Equals(Resources.NoTypeInformationSkip))
                {
                    groupAddressInformationModels = groupAddressInformationModels.Except(changedGroupAddressInformationModels).ToList();
                }
            }

            return this.dataPointProducer.Create(groupAddressInformationModels, this.PhysicalDevice);
        }

        /// <summary>
        /// Every change raises the hint and re-adds the live-filter properties. On an Add, only
        /// items that are the concrete KnxDataPointViewModel get the weak listener on their group
        /// addresses.
        /// </summary>
        private void KnxDataPointViewModelsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.RaisePropertyChanged(() => this.HintVisibility);

            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (object newItem in e.NewItems)
                {
                    if (newItem is KnxDataPointViewModel newDataPointViewModel)
                    {
                        this.weakCollectionChangeEventManagerProvider.AddListener(newDataPointViewModel.ListenerGroupAddresses, this);
                    }
                }
            }

            this.AddLiveTimeFilterProperties();
        }
    }
}
