/*
 * Shows a device's data points as one flat list and selects entries by id, even when the request
 * comes before the list exists. LoadDeviceDatapoints builds the collection on its first call and
 * falls back to an empty one when there is no PhysicalDevice. It then adds live filtering
 * properties, clears the busy indicator and serves one pending selection. SelectById queues the id
 * on a stack and tries at once. Selection and scrolling are dispatched, so they run after pending
 * layout work.
 */
using Selsatia.Sollemex.Core.DataPoints.Interfaces;
using System;
using System.Collections.ObjectModel;
using Autofac;
using Selsatia.Sollemex.Core.DataPoints.Models;
using Selsatia.Sollemex.Core.Entities;
using Selsatia.Sollemex.Core.Interfaces;
using Selsatia.Sollemex.Core.Interfaces.ViewModel;
using Selsatia.Sollemex.Core.PersonalSettings.Models;
using Selsatia.Sollemex.Core.Persons.Interfaces;
using Selsatia.Sollemex.Core.Persons.Models;
using Selsatia.Sollemex.Core.DataPoints;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.ViewModelBases;
using System.Linq;
using System.Collections.Generic;
using System.Collections.Specialized;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal;
using System.Windows.Threading;

namespace Selsatia.Sollemex.Core.DataPoints.ViewModels.DeviceDataPoints
{
    public class DeviceDataPointFlatListViewModel : BigDataPointListViewModelBase<IDeviceDataPointViewModel>, IDeviceDataPointFlatListViewModel
    {
        private readonly IDeviceDataPointFlatListViewModelProducer dataPointFlatListViewModelProducer;
        private IDeviceDataPointViewModel itemInView;
        private bool showBusyIndicator;
        /// <summary>
        /// Last in, first out, and each attempt pops one id. If ids a and then b are requested
        /// before loading, the load selects b and a stays queued until the next attempt.
        /// </summary>
        private readonly Stack<IIdObject> dataPointsToSelect = new Stack<IIdObject>();


        public DeviceDataPointFlatListViewModel(IDeviceDataPointFlatListViewModelProducer dataPointFlatListViewModelProducer, IWeakCollectionChangeEventManagerProvider weakCollectionChangeManagerProvider,
            ISelectionProvider<IDeviceDataPointViewModel> selectionProvider, IAllDevicesCollectionProvider allDevicesCollectionProvider1)
            : base(() => null, null, selectionProvider, null, null, null, allDevicesCollectionProvider1)
        {
            this.dataPointFlatListViewModelProducer = dataPointFlatListViewModelProducer;
        }

        public IDeviceDataPointViewModel ItemInView
        {
            get { return itemInView; }
            set
            {
                // Skipping equal values avoids raising a change notification when the same item is
                // scrolled to again.
                if (Equals(value, itemInView)) return;
                itemInView = value;
                RaisePropertyChanged(() => ItemInView);
            }
        }

        public bool ShowBusyIndicator
        {
            get { return showBusyIndicator; }
            set
            {
                // A change is raised on every set, even when the value is unchanged.
                showBusyIndicator = value;
                RaisePropertyChanged(() => ShowBusyIndicator);
            }
        }

        public void LoadDeviceDatapoints()
        {
            // The collection is created only while it is null, so the CollectionChanged handler is
            // attached just once.
            if (DataPointViewModelCollection == null)
            {
                UpdateContext();
                if (this.PhysicalDevice == null)
                {
                    DataPointViewModelCollection = new SelsatiaObservableCollection<IDeviceDataPointViewModel>();
                }
                DataPointViewModelCollection.CollectionChanged += DataPointViewModelCollectionCollectionChanged;
            }

            AddLiveTimeFilterProperties();
            ShowBusyIndicator = false;
            TrySelectSingleDataPoint();
        }

        public void SelectById(IIdObject itemToSelect)
        {
            AddToListOfDataPointsToSelect(itemToSelect);
            TrySelectSingleDataPoint();
        }

        protected override ObservableCollection<IDeviceDataPointViewModel> CreateDataPointViewModelCollection(IDeviceModel device)
        {
            // The PhysicalDevice property is passed, not the device argument, together with this
            // view model.
            return this.dataPointFlatListViewModelProducer.Create(PhysicalDevice, this);
        }

        private void AddLiveTimeFilterProperties()
        {
            // When the base class reports that live filtering can't be added, the method returns
            // without changes.
            if (!PossibleAddFilterOnListCollectionView())
            {
                return;
            }

            // The first item is only needed to build the property expression. An empty list adds
            // nothing, so the collection-changed handler retries once items arrive.
            var firstDataPointViewModel = this.DataPointViewModelCollection.FirstOrDefault();
            if (firstDataPointViewModel != null)
            {
                AddLiveFilteringProperty("DataPointModel.EntityName");
                AddLiveFilteringProperty(() => firstDataPointViewModel.DataPointType);
            }
        }

        private void AddToListOfDataPointsToSelect(IIdObject itemToSelect)
        {
            dataPointsToSelect.Push(itemToSelect);
        }

        /// <summary>
        /// Re-running on every collection change lets filtering properties be added after the first
        /// item appears.
        /// </summary>
        private void DataPointViewModelCollectionCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            AddLiveTimeFilterProperties();
        }

        private void TrySelectSingleDataPoint()
        {
            if (DataPointViewModelCollection != null && dataPointsToSelect.Any())
            {
                 // The id is popped before the search, so an id with no matching view model is
                 // dropped.
                 var idObject = this.dataPointsToSelect.Pop();
                 var viewModel = this.DataPointViewModelCollection.FirstOrDefault(vm => vm.Id.Equals(idObject));
                 if(viewModel != null)
                 {
                     this.ScrollIntoViewObject = viewModel;
                     // The selection is cleared right away, but the new item is added later by the
                     // dispatcher.
                     this.SelectedItems.Clear();
                     // Background priority runs before ApplicationIdle, so the item is selected
                     // before ItemInView is set.
                     Selsatia.Sollemex.Universal.Helper.Dispatch.Action(() => this.SelectDataPoint(viewModel), DispatcherPriority.Background, true);
                     Selsatia.Sollemex.Universal.Helper.Dispatch.Action(() => this.ItemInView = viewModel, DispatcherPriority.ApplicationIdle, true);
                 }
            }
        }

        private void SelectDataPoint(IDeviceDataPointViewModel viewModel)
        {
            try
            {
                // Any exception from adding is swallowed, which leaves the selection empty.
                this.SelectedItems.Add(viewModel);
            }
            catch
            { }
        }
    }
}
