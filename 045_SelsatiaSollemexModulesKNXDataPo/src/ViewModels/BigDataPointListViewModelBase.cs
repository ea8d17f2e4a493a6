/*
 * A base view model for a WPF list of data point view models that belong to one physical device.
 * It exposes a live-filtered ListCollectionView, a selection stored in a selection provider, and
 * commands that read or write live values over a device connection. Subclasses build the items and
 * assign them through DataPointViewModelCollection, whose setter rebuilds the filtered view.
 * Selection is kept in step both ways: once SetSelectedItems has registered its observer, changes
 * to SelectedItems are pushed into the data point context, and changes to the context's
 * CurrentContext are mirrored back into SelectedItems. External selection events and the
 * pre-selection provider trigger a background lookup that refills SelectedItems through the
 * dispatcher, and closing the project unsubscribes both events and disposes the instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Selsatia.Sollemex.Universal.Mvvm;
using Prism.Events;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.ViewModels
{
    /// <summary>
    /// T is constrained to IDataPointViewModel, so filtering, selection and context updates can
    /// read Model, Urn and IsSelected from every item.
    /// </summary>
    public abstract class BigDataPointListViewModelBase<T> : NotifyBindableBase, IBigDataPointListViewModelBase where T : IDataPointViewModel
    {
        /// <summary>
        /// Connections are fetched by PhysicalDevice.DeviceId each time a new value is written.
        /// </summary>
        private readonly IStatefulConnectionPool connectionPool;

        /// <summary>
        /// Receives the error messages for failed writes and failed reads; success produces no
        /// message.
        /// </summary>
        private readonly IAsyncResultNotifier resultNotifier;

        /// <summary>
        /// Backing store for SelectedItems; the property reads and writes through this provider
        /// instead of keeping its own list.
        /// </summary>
        private readonly ISelectionProvider<T> selectedDataPointProvider;

        /// <summary>
        /// UpdateDataPointContext writes the selection into this context, and
        /// HandleSelectedDatapointsChanged reads it back when CurrentContext changes.
        /// </summary>
        private readonly IDataPointContext datapointContext;

        private readonly IDataPointOnlineMonitoringService dataPointOnlineMonitoringService;

        /// <summary>
        /// Disposed in ProjectClosed together with closedToken.
        /// </summary>
        private readonly SubscriptionToken selectionToken;

        private readonly SubscriptionToken closedToken;

        /// <summary>
        /// Backing field of DataPointViewModelCollection; Dispose also reads it directly.
        /// </summary>
        private ObservableCollection<T> dataPointCollection;

        private bool showBusyIndicator;

        private bool expanded;

        /// <summary>
        /// Read by FilterMethod; an empty value lets every item with an enabled or missing parent
        /// channel pass.
        /// </summary>
        private string filter = string.Empty;
        protected abstract string ClipboardFormatString { get; }

        public RelayCommand GetCurrentDatapointsValueCommand { get; set; }

        /// <summary>
        /// Stays null until a collection is assigned, and also when the default view of that
        /// collection is not a ListCollectionView.
        /// </summary>
        public ListCollectionView DataPointListCollectionView { get => Get<ListCollectionView>(); private set => Set(value); }

        public IDataPointOnlineMonitoringInformation DataPointMonitoringInformation { get; }

        /// <summary>
        /// ChangedMonitoringSelection raises change notification for this value whenever the
        /// monitoring collection changes.
        /// </summary>
        public bool IsMonitoring => DataPointMonitoringInformation.Monitoring.Contains(PhysicalDevice);

        public ObservableCollection<T> DataPointViewModelCollection
        {
            get => dataPointCollection;
            // Assigning a collection builds a fresh default view with live filtering. This setter
            // does not call AddLiveTimeFilterProperties, so derived code must add the live
            // filtering paths itself.
            protected set
            {
                dataPointCollection = value;
                DataPointListCollectionView = null;
                SetupDataPointListCollectionView();
                RaisePropertyChanged();
            }
        }

        public IPhysicalDeviceModel PhysicalDevice { get; protected set; }

        /// <summary>
        /// Set to the first requested item after a programmatic selection; as an auto property it
        /// raises no change notification.
        /// </summary>
        public object ScrollIntoViewObject { get; set; }

        public ObservableCollection<object> SelectedItems
        {
            get
            {
                return selectedDataPointProvider.SelectedItems;
            }

            set
            {
                selectedDataPointProvider.SelectedItems = value;
                RaisePropertyChanged();
            }
        }

        public bool ShowBusyIndicator
        {
            get => showBusyIndicator;
            set
            {
                showBusyIndicator = value;
                RaisePropertyChanged();
            }
        }

        public bool Expanded
        {
            get => expanded;
            set
            {
                expanded = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Reads the keyboard state at the moment of the call, not the state at the time of an
        /// earlier input event.
        /// </summary>
        protected static bool CtrlPressed => Keyboard.IsKeyDown(Key.LeftCtrl)
                                             || Keyboard.IsKeyDown(Key.RightCtrl);

        protected virtual string ChangeLogDeleteKey => "ChangeLogDeleteDataPointSelection";

        protected IEventAggregator EventAggregator { get; }

        protected ISelectionProvider<IDataPointModel> PreSelectionProvider { get; }

        protected ICurrentProjectProvider ProjectProvider { get; }

        protected IFocusSelectionBuffer SelectionBuffer { get; }

        /// <summary>
        /// Fields are assigned before the command, observers and event subscriptions are created,
        /// because the handlers use them.
        /// </summary>
        protected BigDataPointListViewModelBase(IPhysicalDeviceModel physicalDeviceModel, ISelectionProvider<T> selectedDataPointProvider, IEventAggregator eventAggregator, ICurrentProjectProvider projectProvider, IDataPointOnlineMonitoringInformation onlineMonitoringInformation, IStatefulConnectionPool gdsDeviceConnectionPool, IAsyncResultNotifier resultNotifier, ISelectionProvider<IDataPointModel> preSelectionProvider, IFocusSelectionBuffer selectionBuffer, IDataPointContext dataPointContext, IDataPointOnlineMonitoringService dataPointOnlineMonitoringService)
        {
            datapointContext = dataPointContext;
            this.dataPointOnlineMonitoringService = dataPointOnlineMonitoringService;
            PhysicalDevice = physicalDeviceModel;
            this.resultNotifier = resultNotifier;
            PreSelectionProvider = preSelectionProvider;
            SelectionBuffer = selectionBuffer;
            EventAggregator = eventAggregator;
            ProjectProvider = projectProvider;
            this.selectedDataPointProvider = selectedDataPointProvider;
            DataPointMonitoringInformation = onlineMonitoringInformation;
            connectionPool = gdsDeviceConnectionPool;
            // The second argument is the value of IsMonitoring read once here and passed as a
            // bool.
            GetCurrentDatapointsValueCommand = new RelayCommand(
                async _ => { await GetCurrentDatapointsValue(); },
                IsMonitoring);

            // Keeps bindings to IsMonitoring current when devices are added to or removed from the
            // monitoring collection.
            new CollectionObserverFactory()
                .Observe(DataPointMonitoringInformation.Monitoring)
                .OnChangeDo(ChangedMonitoringSelection)
                .Register(this);
            Expanded = true;
            selectionToken = EventAggregator
                .GetEvent<DatapointSelectionExternalEvent>()
                .Subscribe(DatapointSelectionEventHandler);
            // HandleSelectedDatapointsChanged runs whenever the context's CurrentContext changes.
            PropertyObserverFactory.CreateStatic(datapointContext, () => datapointContext.CurrentContext, HandleSelectedDatapointsChanged, false).Register(this);

            closedToken = EventAggregator.GetEvent<ClosedProjectEvent>().Subscribe(ProjectClosed);
        }

        /// <summary>
        /// Initial Load of DataPoint View Model List
        /// </summary>
        public abstract void LoadDataContext();

        protected abstract ObservableCollection<T> CreateDataPointViewModelCollection(IPhysicalDeviceModel device);

        /// <summary>
        /// Does nothing while no view exists, so a filter passed earlier is dropped rather than
        /// kept. A pending edit is cancelled first, because a ListCollectionView refuses a Filter
        /// change during an edit or an add. While a new item is being added, the text is stored but
        /// the view is not refiltered. Reassigning Filter makes the view evaluate every item again
        /// with the new text.
        /// </summary>
        public void FilterDatapointCollection(string collectionFilter)
        {
            if (DataPointListCollectionView != null)
            {
                filter = collectionFilter;
                if (DataPointListCollectionView.IsEditingItem)
                {
                    DataPointListCollectionView.CancelEdit();
                }

                if (!DataPointListCollectionView.IsAddingNew)
                {
                    DataPointListCollectionView.Filter = FilterMethod;
                    this.RaisePropertyChanged(() => DataPointListCollectionView);
                }
            }
        }

        /// <summary>
        /// Acts only when the property name ends with "NewValue", which is what nameof yields, and
        /// only when the view model grants write access. For example,
        /// "Model.MonitorValues.NewValue" passes and "Model.EntityName" returns at once. The write
        /// is not awaited; the continuation only reports a failed result.
        /// </summary>
        public void SetNewGdsValue(string propertyName, IDataPointViewModel dataPointViewModel)
        {
            if (string.IsNullOrEmpty(propertyName)) return;
            if (!propertyName.EndsWith(nameof(dataPointViewModel.Model.MonitorValues.NewValue))) return;
            if (!dataPointViewModel.CheckWriteAccessAndNotify()) return;

            // errors shown by ui
            connectionPool.GetConnection(PhysicalDevice.DeviceId).SetDataPointValueAsync(dataPointViewModel.Urn, dataPointViewModel.Model.MonitorValues.NewValue)
                .ContinueWith(task =>
                {
                    if (!task.Result.Success) resultNotifier.Notify(Resources.Resources.UnableToSendDataPointValue, InfoMessageEventLevel.Error);
                });
        }

        /// <summary>
        /// Each call registers another observer, this time on the given collection. From then on,
        /// adds, removes and resets in that collection are forwarded to UpdateDataPointContext.
        /// </summary>
        public void SetSelectedItems(ObservableCollection<object> collection)
        {
            SelectedItems = collection;

            new CollectionObserverFactory()
                .Observe(SelectedItems)
                .OnChangeDo(UpdateDataPointContext)
                .Register(this);
        }

        /// <summary>
        /// Items are disposed before the collection is cleared. Clearing SelectedItems raises a
        /// Reset, which empties the data point context if SetSelectedItems registered an observer.
        /// SelectedItems must not be null here.
        /// </summary>
        public override void Dispose()
        {
            if (DataPointViewModelCollection != null)
            {
                DataPointViewModelCollection.ForEach(x => x.Dispose());
                DataPointViewModelCollection.Clear();
            }

            if (dataPointCollection != null)
            {
                dataPointCollection.Foreach(x => x.Dispose());
                dataPointCollection.Clear();
            }

            SelectedItems.Clear();
            DataPointListCollectionView = null;
            base.Dispose();
        }

        /// <summary>
        /// Triggers a Get command for the selected Datapoints. Only relevant in Online Modus for Online Monitoring.
        /// </summary>
        public async Task GetCurrentDatapointsValue()
        {
            // ToList takes a snapshot, so selection changes during the awaits do not disturb the
            // loop. Each item must be an IDataPointViewModel or the cast throws. Requests run one
            // after another, and each failure produces its own error message. After the first
            // await, ConfigureAwait(false) lets the loop continue off the UI thread.
            foreach (IDataPointViewModel selectedItem in SelectedItems.ToList())
            {
                var result = await dataPointOnlineMonitoringService.GetSpecificDataPointValue(PhysicalDevice, selectedItem.Urn).ConfigureAwait(false);
                if (!result.Success)
                {
                    resultNotifier.Notify(string.Format(Resources.Resources.DataPointGetValueError, selectedItem.Model.EntityName), InfoMessageEventLevel.Error);
                }
            }
        }

        /// <summary>
        /// Registers property paths such as "Model.EntityName" so that the view re-filters an item
        /// when one of those values changes. Has no effect while the view is null.
        /// </summary>
        protected virtual void AddLiveTimeFilterProperties()
        {
            AddLiveFilteringProperty($"{nameof(IDataPointViewModel.Model)}.{nameof(IEntityModel.EntityName)}");
            AddLiveFilteringProperty($"{nameof(IDataPointViewModel.DataPointLocalization)}.{nameof(IDataPointLocalizationViewModel.TypeName)}");
            AddLiveFilteringProperty($"{nameof(IDataPointViewModel.Model)}.{nameof(IDataPointModel.Enabled)}");
            AddLiveFilteringProperty($"{nameof(GeneralDataPointViewModelBase<IDataPointModel>.ReadGroupAddressStyledValue)}");
            AddLiveFilteringProperty($"{nameof(GeneralDataPointViewModelBase<IDataPointModel>.WriteGroupAddressStyledValue)}");
        }

        /// <summary>
        /// The Contains check keeps repeated calls from adding the same path twice.
        /// </summary>
        protected void AddLiveFilteringProperty(string propertyString)
        {
            if (DataPointListCollectionView != null && !DataPointListCollectionView.LiveFilteringProperties.Contains(propertyString))
            {
                DataPointListCollectionView.LiveFilteringProperties.Add(propertyString);
            }
        }

        /// <summary>
        /// The selection itself is filled in the background. Only when exactly one id is passed is
        /// it also stored in SelectionBuffer; with two ids, the buffer is left unchanged.
        /// </summary>
        protected void SelectDataPoints(params IIdObject[] dataPointIds)
        {
            SelectManyViewModels(dataPointIds);
            if (dataPointIds.Length == 1)
            {
                SelectName(dataPointIds.First());
            }
        }

        /// <summary>
        /// tries to select the datapoint specified by the required ids.
        /// </summary>
        protected void TrySelectSingleDataPoint()
        {
            // ApplicationIdle priority lets pending layout and binding work finish before the
            // pre-selected ids are looked up.
            Dispatch.Action(SelectDatapointsFromSelectionProvider, DispatcherPriority.ApplicationIdle, true);
        }

        /// <summary>
        /// A null id leaves the previous buffer value in place.
        /// </summary>
        protected void SelectName(IIdObject dataPointId)
        {
            if (dataPointId != null)
            {
                SelectionBuffer.Id = dataPointId;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread started by SelectManyViewModels. Each id is searched with a
        /// retry budget of 10 plus the number of ids; for three ids, that is up to 14 retries of 10
        /// ms each. Ids that are found are removed from the given pre-selection collection.
        /// </summary>
        private void ReplaceSelectedItems(IIdObject[] dataPointIds,
            ObservableCollection<object> observedPreSelectionCollection = null)
        {
            // Work around the not-updating Progress-Bar...
            System.Threading.Thread.Sleep(10);
            List<object> tempSelectedItems = new List<object>();
            T scrollItem = default(T);
            foreach (IIdObject channelId in dataPointIds)
            {
                if (DataPointViewModelCollection != null)
                {
                    T dataPointViewModel = FindDataPointViewModel(channelId, 10 + dataPointIds.Length);
                    if (dataPointViewModel != null)
                    {
                        tempSelectedItems.Add(dataPointViewModel);
                        // The first requested id decides which item is scrolled into view.
                        if (channelId.Equals(dataPointIds.First()))
                        {
                            scrollItem = dataPointViewModel;
                        }

                        object toDelete =
                            observedPreSelectionCollection?.FirstOrDefault(x =>
                                (x as IDataPointModel)?.Id.Equals(channelId) == true);
                        if (toDelete != null)
                        {
                            observedPreSelectionCollection.Remove(toDelete);
                        }
                    }
                }
            }

            if (tempSelectedItems.Any())
            {
                // The comparison with default(T) also covers value types, where a null check never
                // matches.
                if (scrollItem != null && !scrollItem.Equals(default(T)))
                {
                    ScrollIntoViewObject = scrollItem;
                }

                // SelectedItems is bound to the UI and this method runs off the UI thread, so the
                // adds are dispatched at DataBind priority.
                Dispatch.Action(() => { tempSelectedItems.ForEach(SelectedItems.Add); }, DispatcherPriority.DataBind, false);

                this.RaisePropertyChanged(() => SelectedItems);
            }
        }

        /// <summary>
        /// Searches a ToArray snapshot. An exception, such as one from a concurrent modification,
        /// counts as a miss. Each miss sleeps 10 ms and recurses with one retry less, so retries 0
        /// gives a single attempt, retries 3 gives up to four attempts, and after the last miss
        /// default(T) is returned.
        /// </summary>
        private T FindDataPointViewModel(IIdObject dataPointId, int retries)
        {
            try
            {
                T foundViewModel = DataPointViewModelCollection.ToArray()
                    .FirstOrDefault(x => x?.Model.Id.Equals(dataPointId) == true);
                if (foundViewModel != null && !foundViewModel.Equals(default(T)))
                {
                    return foundViewModel;
                }
            }
            catch (Exception)
            {
            }
            // Work around the not-updating Progress-Bar...
            System.Threading.Thread.Sleep(10);
            return retries != 0 ? FindDataPointViewModel(dataPointId, retries - 1) : default(T);
        }

        /// <summary>
        /// Hides any item that is not an IDataPointViewModel or whose parent channel is disabled,
        /// whatever the filter text. Items without a parent channel count as enabled. Every item
        /// that reaches the text check has IsSelected cleared, and this happens on each re-filter.
        /// </summary>
        private bool FilterMethod(object predicateObject)
        {
            if (predicateObject is IDataPointViewModel d)
            {
                bool enabled = (predicateObject as IDeviceDataPointViewModel)?.ParentChannel?.Enabled ?? true;

                if (enabled)
                {
                    d.IsSelected = false;
                    if (string.IsNullOrEmpty(filter))
                    {
                        return true;
                    }

                    return d.MatchesAdvanced(filter);
                }
            }

            return false;
        }

        private void SelectDatapointsFromSelectionProvider()
        {
            // Only entries that are IDataPointModel contribute ids. The provider's own collection
            // is passed on so that matched entries are removed from it.
            IIdObject[] dataPointModels = PreSelectionProvider.SelectedItems
                .OfType<IDataPointModel>()
                .Select(selectedItem => selectedItem.Id).ToArray();

            SelectManyViewModels(dataPointModels, PreSelectionProvider.SelectedItems);
        }

        /// <summary>
        /// An empty id list leaves the current selection untouched. Otherwise the selection is
        /// cleared at once and refilled later, so SelectedItems is briefly empty.
        /// </summary>
        private void SelectManyViewModels(IIdObject[] dataPointModels, ObservableCollection<object> selectedItems = null)
        {
            if (dataPointModels.Any())
            {
                SelectedItems.Clear();
                Task.Run(() => { ReplaceSelectedItems(dataPointModels, selectedItems); });
            }
        }

        /// <summary>
        /// The event payload is ignored; the ids come from PreSelectionProvider.
        /// </summary>
        private void DatapointSelectionEventHandler(SelsatiaEventArgs obj)
        {
            TrySelectSingleDataPoint();
        }

        private void SetupDataPointListCollectionView()
        {
            ListCollectionView collectionView = CollectionViewSource.GetDefaultView(DataPointViewModelCollection) as ListCollectionView;
            // When the default view is not a ListCollectionView, the property becomes null and
            // FilterDatapointCollection does nothing.
            if (collectionView != null)
            {
                collectionView.IsLiveFiltering = true;
                collectionView.Filter = FilterMethod;
            }

            DataPointListCollectionView = collectionView;
        }

        private void UpdateDataPointContext(NotifyCollectionChangedEventArgs obj)
        {
            // Template items are skipped when adding but not when removing. Replace and Move
            // actions are ignored.
            switch (obj.Action)
            {
                case NotifyCollectionChangedAction.Remove:
                    datapointContext.RemoveDataPoints(obj.OldItems.OfType<IDataPointViewModel>()
                        .Select(vm => vm.Model));
                    break;
                case NotifyCollectionChangedAction.Add:
                    datapointContext.AddDataPoints(obj.NewItems.OfType<IDataPointViewModel>()
                        .Where(d => !(d is IDataPointViewModelTemplate)).Select(vm => vm.Model));
                    break;
                case NotifyCollectionChangedAction.Reset:
                    datapointContext.RemoveAll();
                    break;
            }
        }

        /// <summary>
        /// Synchronizes in two passes: first it adds the items whose model is in the context and
        /// not yet selected, then it removes the selected items of type T whose model is missing
        /// from the context. Selected entries that are not of type T are left alone.
        /// </summary>
        private void HandleSelectedDatapointsChanged(IDataPointContext context)
        {
            IList<IDataPointModel> dataPointModels = context.GetDatapoints<IDataPointModel>().ToList();
            if (DataPointViewModelCollection != null)
            {
                foreach (IDataPointModel dataPointModel in dataPointModels)
                {
                    T dataPoint = DataPointViewModelCollection.FirstOrDefault(x => x.Model.Equals(dataPointModel));

                    if (dataPoint != null && !SelectedItems.Contains(dataPoint))
                    {
                        SelectedItems.Add(dataPoint);
                    }
                }
            }

            // A snapshot is needed because items are removed from SelectedItems inside the loop.
            foreach (object item in SelectedItems.OfType<T>().ToList())
            {
                if (dataPointModels.All(t => !t.Equals(((IDataPointViewModel)item).Model)))
                {
                    SelectedItems.Remove(item);
                }
            }
        }

        /// <summary>
        /// Unsubscribes both events before disposing, so no later selection event or project close
        /// reaches the disposed instance.
        /// </summary>
        private void ProjectClosed(SelsatiaEventArgs obj)
        {
            selectionToken.Dispose();
            closedToken.Dispose();
            Dispose();
        }

        /// <summary>
        /// The event details are ignored; any change to the monitoring collection may change
        /// IsMonitoring.
        /// </summary>
        void ChangedMonitoringSelection(NotifyCollectionChangedEventArgs obj)
        {
            this.RaisePropertyChanged(() => IsMonitoring);
        }
    }
}
