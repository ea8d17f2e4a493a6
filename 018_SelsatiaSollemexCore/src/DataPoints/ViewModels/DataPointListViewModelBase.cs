/*
 * Builds a filtered, live-updating view over the data point view models made for the first
 * physical device, and tracks which of them are selected. The constructor subscribes to the device
 * collection. InitializeDataPointCollection runs the subclass-supplied DataPointViewModelCreator
 * on a background task, but only when the first physical device differs from the last one used. A
 * continuation on the synchronization context current at the call then wraps the result in a
 * ListCollectionView whose filter combines search text with the read, write and event flags.
 * Filter and Initialize copy the filter settings into fields, refresh that view and reconcile
 * SelectedDatapoints, while the expansion state and cleared selections are written to the view
 * settings repository under keys built from Prefix.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Data;
using System.Windows.Threading;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Interfaces.ViewModel;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Selsatia.Sollemex.Universal.Mvvm;
using System.Threading.Tasks;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;

namespace Selsatia.Sollemex.Core.DataPoints.ViewModels
{
    public abstract class DataPointListViewModelBase : ViewModelBase, IDataPointListViewModel
    {
        #region Fields

        /// <summary>
        /// When false, every Filter call with a built view empties SelectedDatapoints and moves the
        /// view off any current item. When true, Filter adds the item it finds back into
        /// SelectedDatapoints.
        /// </summary>
        private readonly bool isSelectionPersistent;

        /// <summary>
        /// Built from Prefix in the constructor; stays null when Prefix is null or empty.
        /// </summary>
        private readonly string isExpandedKey;

        /// <summary>
        /// Only ClearSelection writes under this key, and it writes an empty array.
        /// </summary>
        private readonly string selectedDataPointsKey;

        private readonly IAllDevicesCollectionProvider allDevicesProvider;

        /// <summary>
        /// The three accept flags start true in the constructor and are changed only through
        /// Filter. FilterFunction reads them.
        /// </summary>
        private bool acceptsEventing;

        private bool acceptsReading;

        private bool acceptsWriting;

        /// <summary>
        /// Set only on the context continuation of InitializeDataPoints, and reset to null when
        /// devices are removed or reset.
        /// </summary>
        private ICollectionView dataPoints;

        private bool isExpanded;

        private string searchText;

        private ObservableCollection<IDataPointViewModel> selectedDataPoints;

        private bool showBusyIndicator;

        private IDataPointViewModel itemInView;

        /// <summary>
        /// The physical device whose data points were last requested. InitializeDataPointCollection
        /// skips the rebuild when the first physical device is still this instance.
        /// UpdateDataPointCollection clears it on Remove or Reset so the next call rebuilds.
        /// </summary>
        private IDeviceModel oldDevice;

        #endregion

        #region Implementation of IListViewModel

        public abstract string Header { get; }

        /// <summary>
        /// Gets or sets the priority.
        /// This also signalize the sorting position if multiple lists are displayed and sorted by this property.
        /// </summary>
        public abstract int Prio { get; protected set; }

        public abstract string Prefix { get; }

        /// <summary>
        /// Called while a new view is built, after OperationFlags and DisplayName are registered
        /// and before live filtering is switched on, so added names take effect together with those
        /// two.
        /// </summary>
        protected abstract void AddAdditionalLiveFilteringProperties(ListCollectionView collectionView);

        #endregion

        /// <summary>
        /// Initializes a new instance of the DataPointListViewModelBase class.
        /// </summary>
        protected DataPointListViewModelBase(IViewSettingsRepository viewSettingsRepository, IAllDevicesCollectionProvider allDevicesProvider, bool isSelectionPersistent, string context)
        {
            this.SymbiontCollection = new WeakEventListenerCollection();
            this.allDevicesProvider = allDevicesProvider;
            this.isSelectionPersistent = isSelectionPersistent;
            this.Context = context;
            this.ViewSettingsRepository = viewSettingsRepository;
            // Device Add events rebuild the view, while Remove and Reset drop it (see
            // UpdateDataPointCollection).
            this.RegisterToken(allDevicesProvider.GetAllDevices().AddCollectionChangeHandler(this.UpdateDataPointCollection));
            if (!string.IsNullOrEmpty(this.Prefix))
            {
                this.selectedDataPointsKey = string.Format("{0}.SelectedDataPoints", this.Prefix);
                this.isExpandedKey = string.Format("{0}.IsExpanded", this.Prefix);
                // Defaults to expanded when nothing is stored. A stored false gives false, a
                // stored true or a missing key gives true.
                this.isExpanded = !this.ViewSettingsRepository.Contains(this.isExpandedKey) || this.ViewSettingsRepository.Get<bool>(this.isExpandedKey);
            }

            this.SelectedDatapoints = new ObservableCollection<IDataPointViewModel>();

            // With all three true, FilterFunction admits any data point that supports at least one
            // of read, write or event.
            this.acceptsEventing = true;
            this.acceptsReading = true;
            this.acceptsWriting = true;
        }

        #region IViewModel
        public string Context
        {
            get;
            private set;
        }

        #endregion

        /// <summary>
        /// Gets the list of data points for this node.
        /// </summary>
        /// <value>
        /// The data points.
        /// </value>
        public ICollectionView DataPoints
        {
            get
            {
                return this.dataPoints;
            }

            protected set
            {
                // Reassigning the same view raises no change notification.
                if (ReferenceEquals(value, this.dataPoints))
                {
                    return;
                }

                this.dataPoints = value;

                this.RaisePropertyChanged(() => this.DataPoints);
            }
        }

        public string DragDropMessage
        {
            get
            {
                if (!this.SelectedDatapoints.Any())
                {
                    return null;
                }

                // First and last selected entity names joined by " ... ". Selecting A, B and C in
                // that order gives "A ... C". A single selection gives just its name, and no
                // selection gives null.
                string returnValue = ((IDataPointInfo)this.SelectedDatapoints.First().Model).EntityName;
                if (this.SelectedDatapoints.Count > 1)
                {
                    returnValue += " ... ";
                    returnValue += ((IDataPointInfo)this.SelectedDatapoints.Last().Model).EntityName;
                }

                return returnValue;
            }
        }

        public WeakEventListenerCollection SymbiontCollection
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this list is expanded.
        /// </summary>
        /// <value>
        /// <c>true</c> if this list is expanded; otherwise, <c>false</c>.
        /// </value>
        public bool IsExpanded
        {
            get
            {
                return this.isExpanded;
            }

            set
            {
                // Writes the new value to the repository before updating the field, so the stored
                // state follows every real change.
                if (value.Equals(this.isExpanded))
                {
                    return;
                }

                this.ViewSettingsRepository.Set(this.isExpandedKey, value);
                this.isExpanded = value;
                this.RaisePropertyChanged(() => this.IsExpanded);
            }
        }

        /// <summary>
        /// Gets or sets the search text.
        /// </summary>
        /// <value>
        /// The search text.
        /// </value>
        public string SearchText
        {
            get
            {
                return this.searchText;
            }

            set
            {
                // Unlike Filter, this setter raises no property change. It only refreshes the view
                // so FilterFunction reads the new text.
                if (value == this.searchText)
                {
                    return;
                }

                this.searchText = value;
                
                if (this.DataPoints != null)
                {
                    // The refresh goes through Dispatch.Action with Normal priority instead of
                    // being called inline.
                    Dispatch.Action(() => this.DataPoints.Refresh(), DispatcherPriority.Normal, true);
                }
            }
        }
        
        /// <summary>
        /// Gets the selected datapoints.
        /// </summary>
        /// <value>
        /// The selected datapoints.
        /// </value>
        public ObservableCollection<IDataPointViewModel> SelectedDatapoints
        {
            get
            {
                return this.selectedDataPoints;
            }

            private set
            {
                if (ReferenceEquals(value, this.selectedDataPoints))
                {
                    return;
                }

                this.selectedDataPoints = value;
                this.RaisePropertyChanged(() => this.SelectedDatapoints);
            }
        }

        public IDataPointViewModel ItemInView
        {
            get
            {
                return this.itemInView;
            }

            set
            {
                // Raises a change on every set, even when the value is the same.
                this.itemInView = value;
                this.RaisePropertyChanged(() => this.ItemInView); 
            }
        }

        public bool ShowBusyIndicator
        {
            get
            {
                return this.showBusyIndicator;
            }

            set
            {
                // Also acts as the loading flag: ClearSelection skips persisting while it is true.
                this.showBusyIndicator = value;
                this.RaisePropertyChanged(() => this.ShowBusyIndicator);
            }
        }

        /// <summary>
        /// The raw list produced by DataPointViewModelCreator. DataPoints is a filtered view over
        /// it.
        /// </summary>
        protected IList InternalDataPoints
        {
            get;
            private set;
        }

        protected IViewSettingsRepository ViewSettingsRepository
        {
            get;
            private set;
        }

        /// <summary>
        /// Must be set by a subclass before a device is initialized, or InitializeDataPoints
        /// throws. Its result must be an IList of IDataPointViewModel, or the view is left as it
        /// was.
        /// </summary>
        protected Func<IDeviceModel, object> DataPointViewModelCreator { get; set; }

        public void ClearSelection()
        {
            this.SelectedDatapoints.Clear();

            // delete the existing selections in UI.
            if (this.DataPoints != null)
            {
                // Moving the view's current item to null removes the selection shown in bound
                // controls as well.
                this.DataPoints.MoveCurrentTo(null);
            }

            if (this.ShowBusyIndicator == false)
            {
                // Persists an empty selection, except during a load started by
                // InitializeDataPoints.
                this.ViewSettingsRepository.Set(this.selectedDataPointsKey, new string[] { });
            }
        }

        public Task InitializeDataPointCollection()
        {
            // Only the first physical device is considered; any others are ignored.
            var device = this.allDevicesProvider.GetAllPhysicalDevices().FirstOrDefault();

            // if there is no physical device found or the device is not changed, don't initialize the datapoints.
            if (device == null || this.oldDevice == device)
            {
                // Returns a completed task so callers can chain continuations whether or not a
                // rebuild happens.
                this.oldDevice = device;
                return Task.FromResult(false);
            }
            else
            {
                this.oldDevice = device;
                return this.InitializeDataPoints(device);
            }
        }

        /// <summary>
        /// Stores the filter settings directly in the fields, raising no property change, and then
        /// reuses the existing view.
        /// </summary>
        public void Filter(string search, bool acceptsReading, bool acceptsWriting, bool acceptsEventing, IDataPointInfo selectedDataPointViewModel)
        {
            this.searchText = search;
            this.acceptsEventing = acceptsEventing;
            this.acceptsReading = acceptsReading;
            this.acceptsWriting = acceptsWriting;

            if (this.DataPoints == null)
            {
                return;
            }

            // Refreshing first means the lookup below enumerates only items that pass the new
            // filter.
            this.DataPoints.Refresh();
            if (!this.isSelectionPersistent)
            {
                this.SelectedDatapoints.Clear();
                this.DataPoints.MoveCurrentToPosition(-1);
            }

            // If selectedDataPointViewModel is set, try to find it.
            IDataPointViewModel selectedItem = null;
            if (selectedDataPointViewModel != null)
            {
                // Matches on the inner Id value, not on reference, so an equal data point from
                // another list or a rebuilt view is still found.
                foreach (var item in this.DataPoints.OfType<IDataPointViewModel>())
                {
                    if (item.Id.Id.Equals(selectedDataPointViewModel.Id.Id))
                    {
                        selectedItem = item;
                        break;
                    }
                }

                // If the selectedDataPointViewModel is not found in this list then just ignore.
                if (selectedItem == null)
                {
                    // An item hidden by the filter or absent from this list leaves the selection
                    // as the steps above set it.
                    return;
                }
            }

            // If a selected viewmodel is found. 
            // or selectedDataPointViewModel is not set
            // => try to find the lastSelected element in SelectedDataPoints.
            if (selectedItem == null)
            {
                // Without a requested item, the most recently added selection is used.
                selectedItem = this.SelectedDatapoints.LastOrDefault();
            }

            // If still no selectedItem is found, return
            if (selectedItem == null)
            {
                return;
            }

            // Only persistent lists add the item; non-persistent lists were emptied above and stay
            // empty. For example, a persistent list finding item X in the view but not in
            // SelectedDatapoints adds X.
            if (!this.SelectedDatapoints.Contains(selectedItem) && this.isSelectionPersistent)
            {
                this.SelectedDatapoints.Add(selectedItem);
            }
        }

        /// <summary>
        /// Initializes the specified search text.
        /// </summary>
        /// <param name="searchText">The search text.</param>
        /// <param name="acceptsReading">if set to <c>true</c> [accepts reading].</param>
        /// <param name="acceptsWriting">if set to <c>true</c> [accepts writing].</param>
        /// <param name="acceptsEventing">if set to <c>true</c> [accepts eventing].</param>
        /// <param name="selectedDataPointViewModel">The selected DPVM to filterout datapoints.</param>
        /// <remarks>Filter with empty selectedDataPointViewModel is allowed, as it functions the same way as
        /// Filter(string search, bool acceptsReading, bool acceptsWriting, bool acceptsEventing, DataPointViewModel selectedDataPointViewModel)</remarks>
        public void Initialize(string searchText, bool acceptsReading, bool acceptsWriting, bool acceptsEventing, IDataPointInfo selectedDataPointViewModel)
        {
            // Clearing first makes persistent lists start from an empty selection too, so Filter
            // can only add the requested or found item.
            this.SelectedDatapoints.Clear();
            this.Filter(searchText, acceptsReading, acceptsWriting, acceptsEventing, selectedDataPointViewModel);
        }

        private Task InitializeDataPoints(IDeviceModel device)
        {
            if (this.DataPointViewModelCreator == null)
            {
                throw new NullReferenceException("DataPointViewModelCreator");
            }

            // Kept true until the continuation finishes. ClearSelection relies on this to skip
            // persisting.
            this.ShowBusyIndicator = true;

            // The creator runs on a thread-pool task. The view is built and assigned in the
            // continuation on the synchronization context captured here.
            return Task.Factory.StartNew(() => this.DataPointViewModelCreator(device)).ContinueWith(task =>
            {
                var dpVmList = task.Result as IList;
                if (dpVmList != null)
                {
                    this.InternalDataPoints = dpVmList;

                    // The filter casts each item to IDataPointViewModel, so the creator's list
                    // must hold only that type.
                    var collectionView = new ListCollectionView(this.InternalDataPoints) { Filter = d => this.FilterFunction((IDataPointViewModel)d) };

                    // Live filtering re-runs FilterFunction for an item when one of these
                    // properties changes on it, without a full Refresh.
                    collectionView.LiveFilteringProperties.Add("OperationFlags");
                    collectionView.LiveFilteringProperties.Add("DisplayName");

                    this.AddAdditionalLiveFilteringProperties(collectionView);

                    collectionView.IsLiveFiltering = true;

                    this.DataPoints = collectionView;

                    foreach (IDataPointViewModel dpVm in this.InternalDataPoints)
                    {
                        // Each data point gets this list as its selection provider once the view
                        // exists.
                        dpVm.SelectionProvider = this;
                    }
                }

                // Reset even when the creator returned no IList.
                this.ShowBusyIndicator = false;
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private bool FilterFunction(IDataPointViewModel d)
        {
            // Null items and items that do not match the search text are always excluded, whatever
            // the flags.
            if (d == null || !d.MatchesAdvanced(this.SearchText))
            {
                return false;
            }

            if (d.Model != null)
            {
                // Needs at least one operation that is both accepted and supported. With only
                // acceptsWriting true, a read-only point makes all three clauses true and is
                // excluded. Items with a null Model pass on search text alone.
                if ((!this.acceptsEventing || !d.Model.OperationFlags.Event) && (!this.acceptsReading || !d.Model.OperationFlags.Read) && (!this.acceptsWriting || !d.Model.OperationFlags.Write))
                {
                    return false;
                }
            }

            return true;
        }

        private void UpdateDataPointCollection(object sender, NotifyCollectionChangedEventArgs obj)
        {
            switch (obj.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        // Uses the first physical device among the added items. It neither checks
                        // nor updates oldDevice, and passes null when no physical device was
                        // added.
                        this.InitializeDataPoints(obj.NewItems.OfType<IDeviceModel>().Where(device => device.IsPhysicalDevice).FirstOrDefault());
                        break;
                    }

                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Reset:
                    {
                        // Move and Replace fall through the switch and change nothing.
                        this.DataPoints = null;
                        this.oldDevice = null;

                        break;
                    }
            }
        }
    }
}
