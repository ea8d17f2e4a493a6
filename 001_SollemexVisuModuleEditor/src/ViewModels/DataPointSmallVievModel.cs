/*
 * Builds a searchable, sorted list of data points taken from three loaders (KNX, device and
 * internal data points) and tracks which rows the user has selected, storing their ids in the view
 * settings repository. Opening the view (IsOpen set to true) raises the busy flag and then runs
 * LoadDataPoints on the UI synchronization context. LoadDataPoints copies each loader's ready data
 * points into AllDatapoints, or subscribes to a loader whose list is not ready and starts its
 * load. Loader change events add rows as they arrive and recompute the busy flag. When the flag
 * drops to false, its setter calls Initialize, which clears the selection and reapplies the
 * search, the operation-flag filter and the preselected data point to DataPointList, a filtered,
 * sorted view over AllDatapoints.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using Selsatia.Sollemex.Core.Interfaces;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels.DeviceDataPoints;
using Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels.InternalDataPoints;
using Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints;
using Selsatia.Sollemex.Modules.KNXDataPoint.ViewModels.KnxGaDataPoints;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Selsatia.Sollemex.Universal.Mvvm;
using Microsoft.Practices.Prism;
using Microsoft.Practices.ServiceLocation;
using IViewSettingsRepository = Selsatia.Sollemex.Core.Contracts.IViewSettingsRepository;
using DeviceDataPointViewModel = Selsatia.Sollemex.Modules.KNXDataPoint.ViewModels.DeviceDataPointViewModel;
using InternalDataPointViewModel = Selsatia.Sollemex.Modules.KNXDataPoint.ViewModels.InternalDataPointViewModel;

namespace Sollemex.VisuModule.Editor.ViewModels
{
    public class DataPointSmallVievModel : ViewModelBase
    {
        /// <summary>
        /// One display row wrapping a data point view model; the row factories at the end of the
        /// class fill Name, Type, GroupType and SortPriority from the source loader and the
        /// concrete view model type.
        /// </summary>
        public class SmallDataPointListRow
        {
            public string Name { get; set; }
            public string Type { get; set; }
            /// <summary>
            /// Primary sort key of DataPointList, copied from the loader's Prio, so all rows of one
            /// loader sort together ahead of or behind the other loaders' rows.
            /// </summary>
            public int SortPriority { get; set; }
            public string Tooltip { get; set; }
            public string GroupType { get; set; }
            /// <summary>
            /// The wrapped data point; FilterFunction, the selection lookup and
            /// SaveSelectedDataPoints all read through this, so rows created with a null value are
            /// always filtered out.
            /// </summary>
            public IDataPointViewModel DataPointViewModel { get; set; }
        }

        private readonly IDefinitionsUrnTransformer definitionsUrnTransformer;

        /// <summary>
        /// Backing store for every row from every loader; DataPointList is a view over this exact
        /// instance, so replacing it through the AllDatapoints setter does not change what
        /// DataPointList shows.
        /// </summary>
        private ObservableCollection<SmallDataPointListRow> allDatapoints;
        private ListCollectionView dataPointList;

        private SmallDeviceDataPointListViewModel smallDeviceDataPointList;
        private KnxDataPointSmallListViewModel knxDataPointListViewModel;
        private SmallInternalDataPointListViewModel internalDataPointListViewModel;

        /// <summary>
        /// Settings key under which SaveSelectedDataPoints and ClearSelection store the selected
        /// ids.
        /// </summary>
        private string selectedDataPointsKey;
        private ObservableCollection<SmallDataPointListRow> selectedDataPoints;
        /// <summary>
        /// Set to true in the constructor and not changed in this class; while true, Filter keeps
        /// the existing selection and SaveSelectedDataPoints writes ids.
        /// </summary>
        private bool isSelectionPersistent;

        private bool showBusyIndicator;
        private string searchText;
        private bool acceptsEventing;
        private bool acceptsReading;
        private bool acceptsWriting;

        private SmallDataPointListRow itemInView;
        /// <summary>
        /// Must contain one loader of each of the three list types before LoadDataPoints runs,
        /// because the Init methods use them without null checks.
        /// </summary>
        private IEnumerable<IDataPointListViewModel> dataPointLoaders;

        private bool isOpen;
        private IDataPointInfo selectedDataPointModel;

        private DatapointViewViewModel dataPointViewViewModel;

        public DataPointSmallVievModel(IViewSettingsRepository viewSettingsRepository)
        {
            ViewSettingsRepository = viewSettingsRepository;
            // Only eventing is accepted at first; reading and writing default to false, so by the
            // FilterFunction rule a point with a Model is shown only if its Event flag is set
            // until the other flags are enabled.
            acceptsEventing = true;
            allDatapoints = new ObservableCollection<SmallDataPointListRow>();

            // Each row's visibility is decided by FilterFunction, which reads the current search
            // text and accepts flags, so the view must be refreshed after any of these change.
            dataPointList = new ListCollectionView(allDatapoints) { Filter = d => FilterFunction((SmallDataPointListRow)d) };
            // Sorted by SortPriority and then by Name; for example rows with priorities 2, 1, 1
            // and names "B", "Z", "A" appear as A(1), Z(1), B(2).
            dataPointList.SortDescriptions.Add(new SortDescription("SortPriority", ListSortDirection.Ascending));
            dataPointList.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));

            selectedDataPointsKey = "SelectedDataPoints";
            SelectedDatapoints = new ObservableCollection<SmallDataPointListRow>();
            // Every Add or Remove on the selection is persisted by
            // HandleSelectedDataPointCollectionChanges unless the busy flag is set; the token
            // returned by the helper is kept through RegisterToken.
            RegisterToken(selectedDataPoints.AddCollectionChangeHandler(HandleSelectedDataPointCollectionChanges));

            isSelectionPersistent = true;

            // Resolved from the service locator rather than injected, and used only to turn type
            // URNs into localized Type text for the rows.
            this.definitionsUrnTransformer = ServiceLocator.Current.GetInstance<IDefinitionsUrnTransformer>();
        }

        public ObservableCollection<SmallDataPointListRow> AllDatapoints
        {
            get
            {
                return allDatapoints;
            }
            set
            {
                allDatapoints = value;
                RaisePropertyChanged(() => AllDatapoints);
            }
        }

        public ListCollectionView DataPointList
        {
            get
            {
                return dataPointList;
            }
            set
            {
                dataPointList = value;
                RaisePropertyChanged(() => DataPointList);
            }
        }

        public IEnumerable<IDataPointListViewModel> DataPointLoaders
        {
            get
            {
                return dataPointLoaders;
            }
            set
            {
                dataPointLoaders = value;
            }
        }

        public DatapointViewViewModel DataPointViewViewModel
        {
            get { return dataPointViewViewModel; }
            // Subscribes to the assigned instance so that its data point model and editor-open
            // state are mirrored into SelectedDataPointModel and IsOpen.
            set
            {
                dataPointViewViewModel = value;
                if (dataPointViewViewModel != null)
                {
                    dataPointViewViewModel.PropertyChanged += DataPointViewViewModel_PropertyChanged;
                }
            }
        }

        public ObservableCollection<SmallDataPointListRow> SelectedDatapoints
        {
            get
            {
                return selectedDataPoints;
            }
            private set
            {
                if (ReferenceEquals(value, selectedDataPoints))
                    return;
                selectedDataPoints = value;
                RaisePropertyChanged(() => SelectedDatapoints);
            }
        }

        public bool ShowBusyIndicator
        {
            get
            {
                return showBusyIndicator;
            }
            set
            {
                // Only a real transition runs the logic below, so repeating the same value does
                // not trigger another Initialize.
                if (showBusyIndicator != value)
                {
                    showBusyIndicator = value;
                    // Dropping the busy flag means loading has finished, so the selection is
                    // rebuilt from the current filter inputs and SelectedDataPointModel; the field
                    // is already false here, so selection changes made by Initialize are
                    // persisted.
                    if (!value)
                    {
                        Initialize(SearchText, this.AcceptsReading, this.acceptsWriting, this.AcceptsEventing, SelectedDataPointModel);
                    }
                    RaisePropertyChanged(() => ShowBusyIndicator);
                }
            }
        }

        public bool IsOpen
        {
            get { return isOpen; }
            set
            {
                if (isOpen != value)
                {
                    isOpen = value;
                    // Only opening starts a reload; closing only stores the flag. The short delay
                    // puts LoadDataPoints on the UI context after the busy indicator has been set,
                    // and LoadDataPoints itself clears the rows that were already there.
                    if (isOpen)
                    {
                        ShowBusyIndicator = true;
                        Task.Delay(5).ContinueWith(task => { LoadDataPoints(); }, TaskScheduler.FromCurrentSynchronizationContext());
                    }
                }
            }
        }

        /// <summary>
        /// Gate applied in AddDataPointsToCollection; while it is null, no data point is added at
        /// all.
        /// </summary>
        public Func<IDataPointViewModel, bool> CanShowDataPoint { get; set; }

        public string SearchText
        {
            get
            {
                return this.searchText;
            }
            set
            {
                // Unchanged text skips the refresh; a new value re-runs FilterFunction on every
                // row but raises no property change.
                if (value == searchText)
                    return;
                searchText = value;

                if (DataPointList != null)
                {
                    DataPointList.Refresh();
                }
            }
        }

        public SmallDataPointListRow ItemInView
        {
            get { return itemInView; }
            // Set by Filter after a delay so the bound list can scroll the selected row into view.
            set
            {
                itemInView = value;
                RaisePropertyChanged(() => ItemInView);
            }
        }

        public bool AcceptsEventing
        {
            get
            {
                return acceptsEventing;
            }
            set
            {
                SetProperty(ref this.acceptsEventing, value);
            }
        }

        public bool AcceptsReading
        {
            get
            {
                return acceptsReading;
            }
            set
            {
                SetProperty(ref this.acceptsReading, value);
            }
        }

        public bool AcceptsWriting
        {
            get
            {
                return acceptsWriting;
            }
            set
            {
                SetProperty(ref this.acceptsWriting, value);
            }
        }

        /// <summary>
        /// Data point to preselect after loading; ShowBusyIndicator passes it to Initialize, and it
        /// is kept in step with DataPointViewViewModel.DataPointModel.
        /// </summary>
        public IDataPointInfo SelectedDataPointModel
        {
            get
            {
                return selectedDataPointModel;
            }
            set
            {
                selectedDataPointModel = value;
            }
        }

        protected IViewSettingsRepository ViewSettingsRepository { get; private set; }

        public void ClearSelection()
        {
            // Clear raises a Reset notification, which the selection handler ignores, so the empty
            // selection is written explicitly below.
            SelectedDatapoints.Clear();
            if (DataPointList != null)
            {
                DataPointList.MoveCurrentTo(null);
            }
            // While loading, the stored selection is left as it is.
            if (!ShowBusyIndicator)
            {
                ViewSettingsRepository.Set(this.selectedDataPointsKey, new string[0]);
            }
        }

        public void Filter(string search,
                           bool acceptsReading,
                           bool acceptsWriting,
                           bool acceptsEventing,
                           IDataPointInfo selectedDataPointViewModel)
        {
            // Fields are written directly, so no change notification is raised for the search text
            // or the accepts flags; the Refresh below applies them.
            searchText = search;
            this.acceptsEventing = acceptsEventing;
            this.acceptsReading = acceptsReading;
            this.acceptsWriting = acceptsWriting;
            // With no rows loaded there is nothing to select, so the filter inputs are only stored
            // until the next call.
            if (allDatapoints.Any())
            {
                DataPointList.Refresh();
                if (!isSelectionPersistent)
                {
                    SelectedDatapoints.Clear();
                    DataPointList.MoveCurrentToPosition(-1);
                }
                SmallDataPointListRow selectedDataPoint = null;
                if (selectedDataPointViewModel != null)
                {
                    // Matches on the inner Id.Id value of the model, so any row whose model
                    // carries the same id counts as the preselected one.
                    selectedDataPoint =
                        allDatapoints.FirstOrDefault(
                            x =>
                            x.DataPointViewModel != null &&
                            x.DataPointViewModel.Model != null &&
                            x.DataPointViewModel.Model.Id.Id == selectedDataPointViewModel.Id.Id);

                    // A preselected point that is not loaded, or that the current filter hides,
                    // ends the method without changing the selection or scrolling.
                    if (selectedDataPoint == null)
                    {
                        return;
                    }
                    else if(!DataPointList.Contains(selectedDataPoint))
                    {
                        return;
                    }

                }
                // Without a preselected point, the most recently added selected row is scrolled to
                // instead.
                if (selectedDataPoint == null)
                {
                    selectedDataPoint = SelectedDatapoints.LastOrDefault();
                }
                if (selectedDataPoint == null)
                {
                    return;
                }
                // Adding here fires the selection handler, which persists the ids unless the busy
                // flag is set.
                if (!SelectedDatapoints.Contains(selectedDataPoint))
                {
                    if (isSelectionPersistent)
                    {
                        SelectedDatapoints.Add(selectedDataPoint);
                    }
                }

                // The delay lets the refreshed view settle before ItemInView changes; the
                // continuation runs on the UI context because ItemInView is bound.
                Task.Delay(100).ContinueWith(task => ItemInView = selectedDataPoint,
                    TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        public void LoadDataPoints()
        {
            // Starts from an empty list so that reopening the view does not duplicate rows.
            allDatapoints.Clear();

            // Each loader is the first of its type in DataPointLoaders; the three Init calls below
            // dereference all three.
            knxDataPointListViewModel = DataPointLoaders.OfType<KnxDataPointSmallListViewModel>().FirstOrDefault();
            smallDeviceDataPointList = DataPointLoaders.OfType<SmallDeviceDataPointListViewModel>().FirstOrDefault();
            internalDataPointListViewModel = DataPointLoaders.OfType<SmallInternalDataPointListViewModel>().FirstOrDefault();

            this.InitKnxDataPointListView();
            this.InitInternalDeviceDataPointListView();
            this.InitSmallDeviceDataPointListView();

            // Any loader still loading keeps the indicator on; if all are idle and the flag
            // changes from true to false, the setter runs Initialize.
            ShowBusyIndicator = knxDataPointListViewModel.ShowBusyIndicator || smallDeviceDataPointList.ShowBusyIndicator || internalDataPointListViewModel.ShowBusyIndicator;
        }

        public void Initialize(string searchText, bool acceptsReading, bool acceptsWriting, bool acceptsEventing, IDataPointInfo selectedDataPointViewModel)
        {
            // Clearing first makes the selection rebuilt by Filter contain only the preselected or
            // remaining row, not leftovers from an earlier load.
            SelectedDatapoints.Clear();
            Filter(searchText, acceptsReading, acceptsWriting, acceptsEventing, selectedDataPointViewModel);
        }

        public void AddDataPointsToCollection(IEnumerable dataPoints, Func<IDataPointViewModel, SmallDataPointListRow> createRow)
        {
            // Items that do not implement IDataPointViewModel are skipped, and each accepted point
            // gets a row built by the loader-specific factory.
            var temp = dataPoints.OfType<IDataPointViewModel>().Where(dataPoint => CanShowDataPoint != null && this.CanShowDataPoint(dataPoint)).Select(dataPoint => createRow(dataPoint));
            // ToList runs the whole query before the first Add, and each Add raises its own change
            // notification on the collection.
            temp.ToList().ForEach(this.allDatapoints.Add);
            this.dataPointList.Refresh();
        }

        private void DataPointViewViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The property names are matched as plain strings, so renaming those properties on
            // DatapointViewViewModel silently breaks this mirroring.
            if (e.PropertyName == "DataPointModel")
            {
                SelectedDataPointModel = this.dataPointViewViewModel.DataPointModel;
            }
            if (e.PropertyName == "IsDatapointParameterEditorOpen")
            {
                IsOpen = this.dataPointViewViewModel.IsDatapointParameterEditorOpen;
            }
        }

        private void HandleSelectedDataPointCollectionChanges(object sender, NotifyCollectionChangedEventArgs collectionChangeEventArgs)
        {
            // Selection changes made while loading are not persisted, so a selection rebuilt
            // during loading does not overwrite the stored ids.
            if (ShowBusyIndicator)
                return;
            // Reset (from Clear), Replace and Move are ignored, which is why ClearSelection writes
            // the empty id array itself.
            if (collectionChangeEventArgs.Action == NotifyCollectionChangedAction.Add ||
                collectionChangeEventArgs.Action == NotifyCollectionChangedAction.Remove)
            {
                this.SaveSelectedDataPoints();
            }
        }

        private void SaveSelectedDataPoints()
        {
            if (isSelectionPersistent)
            {
                // Stores the inner id value of each selected row in selection order; every
                // selected row must have a DataPointViewModel with an Id.
                var dataPointIds = SelectedDatapoints.Select(p => p.DataPointViewModel.Id.Id);
                ViewSettingsRepository.Set(selectedDataPointsKey, dataPointIds.ToArray());
            }
        }

        private bool FilterFunction(SmallDataPointListRow d)
        {
            // Rows without a data point, or not matching the search text through MatchesAdvanced,
            // are hidden whatever the flags say.
            if (d == null || d.DataPointViewModel == null || !d.DataPointViewModel.MatchesAdvanced(SearchText))
                return false;

            // A point without a Model passes on the search match alone.
            if (d.DataPointViewModel.Model != null)
            {
                // A point is shown if at least one accepted operation is among its flags; for
                // example, with only reading accepted, a write-only point is hidden and a
                // read-and-write point is shown.
                if (!(acceptsEventing && d.DataPointViewModel.Model.OperationFlags.Event)
                    && !(acceptsReading && d.DataPointViewModel.Model.OperationFlags.Read)
                    && !(acceptsWriting && d.DataPointViewModel.Model.OperationFlags.Write))
                    return false;
            }

            return true;
        }

        private void InitKnxDataPointListView()
        {
            // A null list means the loader has not loaded yet: the handler is removed before it is
            // added so repeated loads never attach it twice, and rows arrive later through
            // KnxDataPointListOnPropertyChanged.
            if (this.knxDataPointListViewModel.DataPoints == null)
            {
                this.knxDataPointListViewModel.PropertyChanged -= this.KnxDataPointListOnPropertyChanged;
                this.knxDataPointListViewModel.PropertyChanged += this.KnxDataPointListOnPropertyChanged;
                this.knxDataPointListViewModel.InitializeDataPointCollection();
            }
            else
            {
                // Already loaded, so rows are copied at once.
                AddDataPointsToCollection(knxDataPointListViewModel.DataPoints, this.CreateKnxDataPointRow);
            }
        }

        private void InitInternalDeviceDataPointListView()
        {
            if (this.internalDataPointListViewModel.DataPoints == null)
            {
                this.internalDataPointListViewModel.PropertyChanged -= this.InternalDataPointListOnPropertyChanged;
                this.internalDataPointListViewModel.PropertyChanged += this.InternalDataPointListOnPropertyChanged;
                this.internalDataPointListViewModel.InitializeDataPointCollection();
            }
            else
            {
                AddDataPointsToCollection(internalDataPointListViewModel.DataPoints, this.CreateInternalDataPointRow);
            }
        }

        private void InitSmallDeviceDataPointListView()
        {
            // Same pattern as the other two loaders: subscribe and start loading when the list is
            // null, otherwise copy the rows at once.
            if (this.smallDeviceDataPointList.DataPoints == null)
            {
                this.smallDeviceDataPointList.PropertyChanged -= this.SmallDeviceDataPointListOnPropertyChanged;
                this.smallDeviceDataPointList.PropertyChanged += this.SmallDeviceDataPointListOnPropertyChanged;
                this.smallDeviceDataPointList.InitializeDataPointCollection();
            }
            else
            {
                AddDataPointsToCollection(smallDeviceDataPointList.DataPoints, this.CreateSmallDevicePointRow);
                // Clears the busy flag after the last of the three loaders has been handled;
                // LoadDataPoints recomputes it right afterwards from all three loaders.
                this.ShowBusyIndicator = false;
            }
        }

        private void SmallDeviceDataPointListOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.PropertyName == "DataPoints")
            {
                // Each DataPoints notification appends the loader's whole current list, so a
                // loader that raises it twice for a filled list adds its rows twice.
                if (smallDeviceDataPointList.DataPoints != null)
                {
                    AddDataPointsToCollection(smallDeviceDataPointList.DataPoints, this.CreateSmallDevicePointRow);
                }
                else
                {
                    // A null list from any one loader empties the shared collection, so rows from
                    // the other two loaders are removed as well.
                    this.ClearAllDataPoints();
                }
            }

            if (propertyChangedEventArgs.PropertyName == "ShowBusyIndicator")
            {
                // Each loader's busy change re-evaluates the combined state of all three loaders.
                this.ChekIfAllDataIsLoaded();
            }
        }

        private void ClearAllDataPoints()
        {
            // Skips Clear on an empty collection, so no Reset notification is raised in that case.
            if (this.allDatapoints.Any())
            {
                this.allDatapoints.Clear();
            }
        }

        private void InternalDataPointListOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.PropertyName == "DataPoints")
            {
                if (this.internalDataPointListViewModel.DataPoints != null)
                {
                    this.AddDataPointsToCollection(this.internalDataPointListViewModel.DataPoints, this.CreateInternalDataPointRow);
                }
                else
                {
                    this.ClearAllDataPoints();
                }
            }

            if (propertyChangedEventArgs.PropertyName == "ShowBusyIndicator")
            {
                this.ChekIfAllDataIsLoaded();
            }
        }

        private void KnxDataPointListOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.PropertyName == "DataPoints")
            {
                if (this.knxDataPointListViewModel.DataPoints != null)
                {
                    this.AddDataPointsToCollection(this.knxDataPointListViewModel.DataPoints, this.CreateKnxDataPointRow);
                }
                else
                {
                    this.ClearAllDataPoints();
                }
            }

            if (propertyChangedEventArgs.PropertyName == "ShowBusyIndicator")
            {
                this.ChekIfAllDataIsLoaded();
            }
        }

        private void ChekIfAllDataIsLoaded()
        {
            // Stays busy while any loader is loading or has no list yet; for example, KNX and
            // internal loaded but device still busy keeps it true, and the final transition to
            // false triggers Initialize through the setter.
            this.ShowBusyIndicator = this.knxDataPointListViewModel.ShowBusyIndicator
                                     || this.knxDataPointListViewModel.DataPoints == null
                                     || this.smallDeviceDataPointList.ShowBusyIndicator
                                     || this.smallDeviceDataPointList.DataPoints == null
                                     || this.internalDataPointListViewModel.ShowBusyIndicator || this.internalDataPointListViewModel.DataPoints == null;
        }

        private SmallDataPointListRow CreateKnxDataPointRow(IDataPointViewModel dataPointViewModel)
        {
            // The other lists can hold points of other types; for them Name and Type are empty,
            // while the group and priority still come from the KNX loader.
            var knxViewModel = dataPointViewModel as KnxDataPointViewModel;
            SmallDataPointListRow row = new SmallDataPointListRow()
                                            {
                                                Name = knxViewModel != null ? knxViewModel.Model.EntityName : string.Empty,
                                                Type = knxViewModel != null ? this.definitionsUrnTransformer.GetLocalizedValue(knxViewModel.Model.Urn) : string.Empty,
                                                GroupType = this.knxDataPointListViewModel.Header,
                                                DataPointViewModel = dataPointViewModel,
                                                SortPriority = this.knxDataPointListViewModel.Prio
                                            };
            return row;
        }

        private SmallDataPointListRow CreateSmallDevicePointRow(IDataPointViewModel dataPointViewModel)
        {
            var deviceModel = dataPointViewModel as DeviceDataPointViewModel;
            // The name combines channel and data point, for example channel "Kitchen" and point
            // "Switch" give "Kitchen (Switch) ", trailing space included, which also affects the
            // Name sort.
            SmallDataPointListRow row = new SmallDataPointListRow()
                                            {
                                                Name = deviceModel != null ? deviceModel.ParentChannel.EntityName + " (" + deviceModel.DataPointModel.EntityName + ") " : string.Empty,
                                                Type = deviceModel != null ? this.definitionsUrnTransformer.GetLocalizedValue(deviceModel.DataPointTypeUrn) : string.Empty,
                                                GroupType = this.smallDeviceDataPointList.Header,
                                                DataPointViewModel = dataPointViewModel,
                                                SortPriority = this.smallDeviceDataPointList.Prio
                                            };
            return row;
        }

        private SmallDataPointListRow CreateInternalDataPointRow(IDataPointViewModel dataPointViewModel)
        {
            // Type text comes from the model's value subtype URN here, not from a data point type
            // URN as in the device rows.
            var internalViewModel = dataPointViewModel as InternalDataPointViewModel;
            SmallDataPointListRow row = new SmallDataPointListRow()
                                            {
                                                Name = internalViewModel != null ? internalViewModel.Model.EntityName : string.Empty,
                                                Type = internalViewModel != null ? this.definitionsUrnTransformer.GetLocalizedValue(internalViewModel.Model.ValueSubtypeUrn) : string.Empty,
                                                GroupType = this.internalDataPointListViewModel.Header,
                                                DataPointViewModel = dataPointViewModel,
                                                SortPriority = this.internalDataPointListViewModel.Prio
                                            };
            return row;
        }
    }
}
