/*
 * Base view model that lists data point view models for the first physical device, with a
 * filterable ListCollectionView, multi-selection, capacity checks and deletion. The constructor
 * sets up the delete confirmation dialog and subscribes to the all-devices collection. An Add
 * event loads the physical device and builds the list through the subclass's
 * CreateDataPointViewModelCollection. Removing the current device, or a Reset, unloads it. The
 * collection view is built lazily on first read and discarded whenever the collection is replaced.
 * Deletion first asks the controllers whether the selected points are in use and confirms through
 * the dialog when they are. DeletionCompleted is raised both when the deletion runs and when it is
 * cancelled.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.DataPoints.Interfaces;
using Selsatia.Sollemex.Core.Dialogs;
using Selsatia.Sollemex.Core.Interfaces;
using Selsatia.Sollemex.Core.Interfaces.ViewModel;
using Selsatia.Sollemex.Core.Properties;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Interactivity.Behaviors;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using Microsoft.Practices.Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Data;

namespace Selsatia.Sollemex.Core.DataPoints.ViewModels
{
    public abstract class BigDataPointListViewModelBase<T> : BindableBase, IBigDataPointListViewModelBase, IWeakEventListenerHost, IMultiSelect
        where T : IDataPointViewModel
    {
        /// <summary>
        /// Passed to every capability guard built here and shown when a request exceeds the
        /// device's capacity.
        /// </summary>
        private readonly ICanNotAddRequestedDataPointDialog canNotAddDataPointsDialog;

        private readonly Func<IDataPointCapabilityGuard> createDataPointCapabilityGuard;

        /// <summary>
        /// Each controller is asked, per selected data point, whether it uses that point.
        /// </summary>
        private readonly IEnumerable<IUsedByController<IDataPointModel>> dataPointUsedByControllers;

        private readonly IDialogBase deleteUsedDataPointDialog;

        private readonly IRepositoryFactory repositoryFactory;
        
        private readonly ISelectionProvider<T> selectedDataPointProvider;

        private IAllDevicesCollectionProvider allDevicesCollectionProvider;

        /// <summary>
        /// Cached default view over dataPointCollection. It stays null until first read and is
        /// reset when the collection is replaced.
        /// </summary>
        private ListCollectionView collectionView;

        private ObservableCollection<T> dataPointCollection;

        /// <summary>
        /// Current filter text. An empty or null value removes the filter.
        /// </summary>
        private string filter = string.Empty;

        protected BigDataPointListViewModelBase(
            Func<IDataPointCapabilityGuard> createDataPointCapabilityGuard,
            ICanNotAddRequestedDataPointDialog notAddDataPointsDialog,
            ISelectionProvider<T> selectedDataPointProvider,
            IRepositoryFactory repositoryFactory,
            IEnumerable<IUsedByController<IDataPointModel>> dataPointUsedByControllers,
            IDialogBase deleteUsedDataPointDialog,
            IAllDevicesCollectionProvider allDevicesCollectionProvider)
        {
            this.allDevicesCollectionProvider = allDevicesCollectionProvider;
            this.SymbiontCollection = new WeakEventListenerCollection();
            this.canNotAddDataPointsDialog = notAddDataPointsDialog;
            this.selectedDataPointProvider = selectedDataPointProvider;
            this.repositoryFactory = repositoryFactory;
            this.dataPointUsedByControllers = dataPointUsedByControllers;
            this.deleteUsedDataPointDialog = deleteUsedDataPointDialog;
            this.createDataPointCapabilityGuard = createDataPointCapabilityGuard;

            if (this.deleteUsedDataPointDialog != null)
            {
                this.deleteUsedDataPointDialog.Title = Resource.DataPointsAreUsedDialogTitle;

                // Both commands only close the dialog. DeleteSelectedItems reads the
                // delete-or-cancel choice from the result of ShowDialogAsync.
                this.deleteUsedDataPointDialog.Commands.Add(
                    new MessageDialogCommand(
                        this.deleteUsedDataPointDialog.Close,
                        Resource.DeleteDataPoints,
                        true,
                        false));

                this.deleteUsedDataPointDialog.Commands.Add(
                    new MessageDialogCommand(
                        this.deleteUsedDataPointDialog.Close,
                        Resource.Cancel,
                        false,
                        true));
            }

            // Nothing is loaded at construction. The list fills only when a device Add event
            // arrives or when UpdateContext is called.
            new WeakCollectionChangedHandlerSymbiosisFactory()
                .Observe(this.allDevicesCollectionProvider.GetAllDevices())
                .OnChangeDo(this.DeviceCollectionChanged)
                .CreateSymbiosis(this);
        }

        /// <summary>
        ///     Indicates that the deletion process for this instance is done.
        /// </summary>
        public event EventHandler DeletionCompleted;

        public ListCollectionView DataPointListCollectionView
        {
            get
            {
                // Reading the property creates the view on demand, so the first read after a
                // collection change wraps the new collection and applies the stored filter.
                this.ConfigureListCollectionView();
                return this.collectionView;
            }
        }

        public ObservableCollection<T> DataPointViewModelCollection
        {
            get
            {
                return this.dataPointCollection;
            }

            protected set
            {
                this.dataPointCollection = value;
                // Dropping the cached view forces the next read to build a view over the new
                // collection. The notification makes bindings perform that read.
                this.collectionView = null;
                this.RaisePropertyChanged(() => this.DataPointListCollectionView);
                this.RaisePropertyChanged(() => this.DataPointViewModelCollection);
            }
        }

        public IDeviceModel PhysicalDevice { get; protected set; }

        public object ScrollIntoViewObject { get; set; }

        public ObservableCollection<object> SelectedItems
        {
            get
            {
                return this.selectedDataPointProvider.SelectedItems;
            }

            set
            {
                this.selectedDataPointProvider.SelectedItems = value;
                this.RaisePropertyChanged(() => this.SelectedItems);
            }
        }

        public WeakEventListenerCollection SymbiontCollection { get; private set; }

        public void AddLiveFilteringProperty(Expression<Func<object>> propertyStringFunc)
        {
            var propertyName = PropertyNameResolver.GetPropertyName(propertyStringFunc);
            this.AddLiveFilteringProperty(propertyName);
        }

        public void AddLiveFilteringProperty(string propertyString)
        {
            if (this.collectionView == null)
            {
                //collectionview is null because of initialize order sequence, view model loaded after viewview control
                return;
            }
            // Guards against registering the same live filtering property twice.
            if (!this.collectionView.LiveFilteringProperties.Contains(propertyString))
            {
                this.collectionView.LiveFilteringProperties.Add(propertyString);
            }
        }

        public IDataPointCapabilityGuard CreateDataPointCapabilityGuard(int amountOfRequestedDataPointsToAdd)
        {
            // A new guard is built on every call. It is configured for the current PhysicalDevice,
            // the requested count and the dialog, and the caller decides when to evaluate it.
            var dataPointCapabilityGuard = this.createDataPointCapabilityGuard();
            dataPointCapabilityGuard.For(this.PhysicalDevice)
                    .RequestAmountOfDataPoints(amountOfRequestedDataPointsToAdd)
                    .OnCapabilityExceededShow(this.canNotAddDataPointsDialog);

            return dataPointCapabilityGuard;
        }

        public void FilterDatapointCollection(string filter)
        {
            // The filter is stored first, because ApplyCurrentFilterExpression and the view
            // creation both read this.filter.
            this.filter = filter;
            this.ApplyCurrentFilterExpression();
            this.RaisePropertyChanged(() => this.DataPointListCollectionView);
        }

        public bool PossibleAddFilterOnListCollectionView()
        {
            if (this.DataPointViewModelCollection == null)
            {
                return false;
            }
            if (this.collectionView == null)
            {
                this.ConfigureListCollectionView();
            }
            // Returns false when there is no collection or when live filtering properties are
            // already registered. If no ListCollectionView could be created, the method still
            // returns true.
            if (this.collectionView != null && this.collectionView.LiveFilteringProperties.Any())
            {
                return false;
            }
            return true;
        }

        public void SetSelectedItems(ObservableCollection<object> collection)
        {
            this.SelectedItems = collection;
        }

        protected virtual void RaiseDeletionCompleted()
        {
            // Copying the handler to a local keeps it from becoming null between the check and the
            // call if a subscriber leaves.
            var handler = this.DeletionCompleted;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        protected internal virtual void UpdateContext()
        {
            // The device must be loaded first, because the collection is built for PhysicalDevice.
            this.LoadPhysicalDeviceProperty();
            this.LoadDataPointViewModelCollection(this.PhysicalDevice);
        }

        protected void DeleteSelectedItems(string changeLogKey)
        {
            // Only IDataPointViewModel items are taken. The list is built now, so later selection
            // changes do not change what gets deleted.
            var selectedDataPoints = this.SelectedItems.OfType<IDataPointViewModel>()
                                .Select(item => item.Model)
                                .ToList();

            Action deleteSelectedDataPoints = () => this.DeleteDataPoints(selectedDataPoints, changeLogKey);

            // For each point, the first controller whose navigation information reports GetState
            // as true is kept, and unused points are dropped. Example: with 3 selected points of
            // which 1 is used, the list has one entry and the dialog is shown.
            var usedByControllers = selectedDataPoints.Select(
                s => this.dataPointUsedByControllers.Select(c => c.GetNavigationInformation(s)).FirstOrDefault(n => n.GetState()))
                .Where(n => n != null)
                .ToList();
             
            if (usedByControllers.Any())
            {
                // Starts from the base dialog text and appends each description on its own line.
                this.deleteUsedDataPointDialog.Content = usedByControllers.Aggregate(
                    Resource.DataPointsAreUsedDialogContent,
                    (current, navigationInformation) => current + Environment.NewLine + navigationInformation.Description);

                // The continuation runs on a task scheduler thread rather than the caller's.
                // Deletion happens there only when the dialog is confirmed; cancelling deletes
                // nothing and only raises completion.
                this.deleteUsedDataPointDialog.ShowDialogAsync()
                    .ContinueWith(
                        t =>
                        {
                            if (!t.Result.IsCancel)
                            {
                                deleteSelectedDataPoints();
                            }
                            else
                            {
                                this.RaiseDeletionCompleted();
                            }
                        });

                // Returning here means deletion happens only inside the continuation, after the
                // dialog result is known.
                return;
            }

            // No point is in use, so deletion runs at once on the calling thread.
            deleteSelectedDataPoints();
        }

        protected void LoadDataPointViewModelCollection(IDeviceModel device)
        {
            // A null device leaves the current collection unchanged.
            if (device != null)
            {
                this.DataPointViewModelCollection = this.CreateDataPointViewModelCollection(device);
            }
        }

        protected void LoadPhysicalDeviceProperty()
        {
            // When there is no physical device, PhysicalDevice becomes null and later loads do
            // nothing.
            this.PhysicalDevice = this.allDevicesCollectionProvider.GetAllPhysicalDevices().FirstOrDefault();
        }

        protected internal void Unload()
        {
            this.PhysicalDevice = null;
            var datapointCollection = this.DataPointViewModelCollection;
            // The property is set to null before clearing, so the cached view is detached and
            // bindings are notified before the old items are removed.
            this.DataPointViewModelCollection = null;
            
            if (datapointCollection != null)
            {
                datapointCollection.Clear();
            }
        }

        protected abstract ObservableCollection<T> CreateDataPointViewModelCollection(IDeviceModel device);

        private void ConfigureListCollectionView()
        {
            if (this.collectionView == null)
            {
                // The as-cast gives null when the default view is not a ListCollectionView.
                // Filtering is then not configured, and the property returns null.
                this.collectionView = CollectionViewSource.GetDefaultView(this.DataPointViewModelCollection) as ListCollectionView;
                if (this.collectionView != null)
                {
                    this.collectionView.IsLiveFiltering = true;
                    // This call reads DataPointListCollectionView, which calls this method again.
                    // Because collectionView is already set, the second call does nothing.
                    this.ApplyCurrentFilterExpression();
                }
            }
        }

        private void ApplyCurrentFilterExpression()
        {
            // Going through the property creates the view if it does not exist yet.
            var view = this.DataPointListCollectionView;
            if (view == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(this.filter))
            {
                view.Filter = null;
                return;
            }

            // Assigning Filter makes the view re-run FilterMethod over all items.
            view.Filter = this.FilterMethod;
        }

        private void DeleteDataPoints(IList<IDataPointModel> selectedDataPoints, string changeLogKey)
        {
            try
            {
                // All deletions share one repository and one SaveChanges call. The number of
                // deleted points is passed as the change log argument; for example, 4 points give
                // "4".
                using (IRepository repository = this.repositoryFactory.CreateRepository())
                {
                    foreach (var selectedDataPoint in selectedDataPoints)
                    {
                        repository.Delete(selectedDataPoint);
                    }

                    repository.SaveChanges(
                        changeLogKey,
                        new[] { new LocalizationElement(selectedDataPoints.Count().ToString(CultureInfo.InvariantCulture), false) });
                }
            }
            finally
            {
                // Completion is raised even when Delete or SaveChanges throws. The exception still
                // propagates to the caller.
                this.RaiseDeletionCompleted();
            }
        }

        private void DeviceCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                // Any Add re-runs UpdateContext and rebuilds the list whenever some physical
                // device exists, even if the added item is another device.
                case NotifyCollectionChangedAction.Add:
                    // The first physical device is used when more than one exists.
                    var device = this.allDevicesCollectionProvider.GetAllPhysicalDevices().FirstOrDefault();
                    if (device != null)
                    {
                        this.UpdateContext();
                    }

                    break;

                case NotifyCollectionChangedAction.Remove:
                    var oldDevices = e.OldItems.OfType<IServiceObject>();
                    // Unloads only when the removed items include the current device, compared by
                    // Id.
                    if (this.PhysicalDevice != null && oldDevices.Any(d => d.Id.Equals(this.PhysicalDevice.Id)))
                    {
                        this.Unload();
                    }

                    break;

                case NotifyCollectionChangedAction.Reset:
                    // A Reset always unloads. Replace and Move events are ignored.
                    this.Unload();
                    break;
            }
        }

        private bool FilterMethod(object predicateObject)
        {
            if (predicateObject == null)
            {
                // Null and non-data-point objects are hidden.
                return false;
            }
            var dataPointViewModel = predicateObject as IDataPointViewModel;

            if (dataPointViewModel != null)
            {
                // Every evaluated item is deselected, whether or not it matches, so each refilter
                // clears the selection of the items it checks.
                dataPointViewModel.IsSelected = false;
                return dataPointViewModel.MatchesAdvanced(this.filter);
            }

            return false;
        }
    }
}
