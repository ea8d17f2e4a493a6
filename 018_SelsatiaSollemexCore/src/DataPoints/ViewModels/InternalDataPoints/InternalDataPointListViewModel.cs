/*
 * Manages the list of internal data points for the physical device. It builds the view-model
 * collection lazily through the factory, creates points with logical names derived from the
 * existing ones, deletes the selected points and selects items by id. Selection requests wait on a
 * stack until the collection exists, so a request made before loading is applied by the next
 * refresh. A reset of the all-devices collection rebuilds the list. Live filtering is
 * re-registered whenever the list changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;

using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.DataPoints.Interfaces;
using Selsatia.Sollemex.Core.DataPoints.Models;
using Selsatia.Sollemex.Core.Dialogs;
using Selsatia.Sollemex.Core.Interfaces;
using Selsatia.Sollemex.Core.Interfaces.ViewModel;
using Selsatia.Sollemex.Core.Properties;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;

using Microsoft.Practices.Prism.Events;

namespace Selsatia.Sollemex.Core.DataPoints.ViewModels.InternalDataPoints
{
    public class InternalDataPointListViewModel : BigDataPointListViewModelBase<IInternalDataPointViewModel>, IInternalDataPointListViewModel
    {
        private readonly IAllDevicesCollectionProvider allDevicesCollectionProvider;
        private readonly IInternalDataPointViewModelCollectionFactory collectionFactory;
        private readonly IDataPointModelFactory dataPointFactory;
        private readonly IEventAggregator eventAggregator;
        private readonly ILogicalNameCreator logicalNameCreator;
        private readonly IRepositoryFactory repositoryFactory;
        /// <summary>
        /// Pending selection requests. The last one pushed is served first, and each attempt pops
        /// only one, so older requests stay for later attempts.
        /// </summary>
        private readonly Stack<IIdObject> dataPointsToSelect = new Stack<IIdObject>();
        private IInternalDataPointViewModel itemInView;
        private bool showBusyIndicator;

        public InternalDataPointListViewModel(ISelectionProvider<IInternalDataPointViewModel> selectedDataPointProvider, IInternalDataPointViewModelCollectionFactory collectionFactory, IRepositoryFactory repositoryFactory, IDataPointModelFactory dataPointFactory, ILogicalNameCreator logicalNameCreator, IAllDevicesCollectionProvider allDevicesCollectionProvider, ICanNotAddRequestedDataPointDialog canNotAddDataPointsDialog, Func<IDataPointCapabilityGuard> createDataPointCapabilityGuard, IEventAggregator eventAggregator, IEnumerable<IUsedByController<IDataPointModel>> dataPointUsedByControllers, IDialogBase deleteUsedDataPointDialog)
            : base(createDataPointCapabilityGuard, canNotAddDataPointsDialog, selectedDataPointProvider, repositoryFactory, dataPointUsedByControllers, deleteUsedDataPointDialog, allDevicesCollectionProvider)
        {
            this.collectionFactory = collectionFactory;
            this.repositoryFactory = repositoryFactory;
            this.dataPointFactory = dataPointFactory;
            this.logicalNameCreator = logicalNameCreator;
            this.allDevicesCollectionProvider = allDevicesCollectionProvider;
            this.eventAggregator = eventAggregator;
            // Subscribes DevicesCollectionChanged to the all-devices collection and ties the
            // subscription to this instance.
            new WeakCollectionChangedHandlerSymbiosisFactory()
                .Observe(this.allDevicesCollectionProvider.GetAllDevices())
                .OnChangeDo(DevicesCollectionChanged)
                .CreateSymbiosis(this);
        }

        public ICommand DeleteCommand
        {
            // Each read builds a new command. It is enabled only while the selection holds at
            // least one InternalDataPointViewModel.
            get { return new RelayCommand(ignored => DeleteSelectedItems("ChangeLogDeleteInternalDataPointSelection"), ignored => SelectedItems.OfType<InternalDataPointViewModel>().Any()); }
        }

        public string DeleteString
        {
            get { return Resource.DeleteString; }
        }

        public IInternalDataPointViewModel ItemInView
        {
            get { return itemInView; }
            set
            {
                if (Equals(value, itemInView))
                {
                    return;
                }

                itemInView = value;
                RaisePropertyChanged(() => ItemInView);
            }
        }

        public ICommand SelectNameCommand
        {
            // Publishes a selection event for the first selected item's model only. With nothing
            // selected, SelectName gets null and publishes nothing.
            get { return new RelayCommand(param => SelectName(SelectedItems.OfType<IDataPointViewModel>().Select(item => item.Model).FirstOrDefault())); }
        }

        public bool ShowBusyIndicator
        {
            get { return showBusyIndicator; }
            set
            {
                // Notification is raised even when the value is unchanged.
                showBusyIndicator = value;
                RaisePropertyChanged(() => ShowBusyIndicator);
            }
        }

        public void AddDataPoint(IDataPointModel newData)
        {
            // Loading first makes sure the collection exists, both for reading existing logical
            // names and for finding the new item afterwards.
            LoadCollection();
            using (var repository = repositoryFactory.CreateRepository())
            {
                // The creator gets every logical name currently in the list plus the entity name
                // of the new point.
                newData.LogicalName = logicalNameCreator.Create(DataPointViewModelCollection.Select(d => d.Model.LogicalName), newData.EntityName);
                repository.Create(newData);
                repository.SaveChanges("ChangeLogCreateInternalDataPoint");
                SelectedItems.Clear();
                // Single throws if the saved point is not in the collection after SaveChanges, or
                // appears more than once.
                SelectedItems.Add(DataPointViewModelCollection.Single(d => d.Id.Equals(newData.Id)));
            }
        }

        public IInternalDataPointModel CreateNewModel()
        {
            // The template is always made for PhysicalDevice.
            return dataPointFactory.CreateTemplate<IInternalDataPointModel>(PhysicalDevice);
        }

        public void LoadCollection()
        {
            // A refresh runs only while the collection is still null, so later calls keep the
            // existing list.
            if (DataPointViewModelCollection == null)
            {
                RefreshDataPointViewModelCollection();
            }
        }

        /// <summary>
        /// If the collection is not built yet, the id stays on the stack and is served by the next
        /// refresh.
        /// </summary>
        public void SelectById(IIdObject itemToSelect)
        {
            AddToListOfDataPointsToSelect(itemToSelect);
            TrySelectSingleDataPoint();
        }

        protected override ObservableCollection<IInternalDataPointViewModel> CreateDataPointViewModelCollection(IDeviceModel device)
        {
            // The device argument is not used; the collection is always built for PhysicalDevice.
            return collectionFactory.Create(PhysicalDevice);
        }

        private void AddLiveTimeFilterProperties()
        {
            if (!PossibleAddFilterOnListCollectionView())
            {
                return;
            }

            // The first item only serves to name LocalizedValueType through an expression. With an
            // empty list nothing is registered, and the collection-changed handler tries again
            // once items arrive.
            var viewModel = DataPointViewModelCollection.FirstOrDefault();
            if (viewModel != null)
            {
                AddLiveFilteringProperty(() => viewModel.LocalizedValueType);
                AddLiveFilteringProperty("Model.EntityName");
            }
        }

        private void AddToListOfDataPointsToSelect(IIdObject itemToSelect)
        {
            dataPointsToSelect.Push(itemToSelect);
        }

        private void DevicesCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Only a Reset rebuilds the list; adding or removing single devices does not trigger a
            // refresh here.
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                RefreshDataPointViewModelCollection();
            }
        }

        private void InternalDataPointViewModelsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            AddLiveTimeFilterProperties();
        }

        private void RefreshDataPointViewModelCollection()
        {
            // UpdateContext runs before anything else. Filtering and selection only proceed when a
            // physical device is set.
            UpdateContext();
            if (PhysicalDevice != null)
            {
                if (DataPointViewModelCollection != null)
                {
                    AddLiveTimeFilterProperties();
                    // Re-registering live filtering on every list change covers lists that start
                    // out empty.
                    DataPointViewModelCollection.CollectionChanged += InternalDataPointViewModelsCollectionChanged;
                }

                TrySelectSingleDataPoint();
            }
        }

        private void SelectName(IDataPointModel dataPointModel)
        {
            if (dataPointModel != null)
            {
                eventAggregator.GetEvent<SelectionChangedEvent>().Publish(new SelectionChangedEventArgs(dataPointModel));
            }
        }

        private void TrySelectSingleDataPoint()
        {
            if (DataPointViewModelCollection != null && dataPointsToSelect.Any())
            {
                var idObject = dataPointsToSelect.Pop();
                // If no item matches the id, the request is lost, because it has already been
                // popped.
                var variableDataPointViewModel = DataPointViewModelCollection.FirstOrDefault(vm => vm.Id.Equals(idObject));
                if (variableDataPointViewModel != null)
                {
                    // The selection is cleared at once. Adding the item and setting ItemInView are
                    // queued at Background and then ApplicationIdle priority, so they run after
                    // the scroll request, with ItemInView set last.
                    ScrollIntoViewObject = variableDataPointViewModel;
                    SelectedItems.Clear();
                    Dispatch.Action(() => SelectedItems.Add(variableDataPointViewModel), DispatcherPriority.Background, true);
                    Dispatch.Action(() => ItemInView = variableDataPointViewModel, DispatcherPriority.ApplicationIdle, true);
                }
            }
        }
    }
}
