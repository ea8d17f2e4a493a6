/*
 * Builds one flat, filterable list of items from several sources and keeps it in step with them:
 * the location tree under the building entry point, physical devices with their components,
 * sub-components and (behind a feature toggle) channels, and functions. The constructor fills the
 * list in that order through recursive generators, and each generator registers a change observer
 * on every source collection it reads. All observers feed HandleCollectionChanged, which builds
 * items for added models and removes items by Id for removed ones. The selected item drives the
 * sidebar region and is the target of the Open, Rename and Delete commands.
 */
namespace Selsatia.Sollemex.Core.Ui.Buildings
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Windows.Data;
    using System.Windows.Input;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Buildings;
    using Selsatia.Sollemex.Core.Contracts.Buildings.ViewModel;
    using Selsatia.Sollemex.Core.Contracts.Channel;
    using Selsatia.Sollemex.Core.Contracts.Components;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Ui.Interfaces.Buildings;
    using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.FeatureToggles;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Interfaces.Helper;
    using Selsatia.Sollemex.Universal.Mvvm;
    using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;
    using ILocatedItemViewModel = Selsatia.Sollemex.Core.Contracts.ILocatedItemViewModel;
    using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;
    using IBuildingFactory = Selsatia.Sollemex.Core.Contracts.Buildings.IBuildingFactory;

    public class LocatedItemsListViewModel : NotifyBindableBase, ILocatedItemsListViewModel
    {
        private readonly IRegionResetter regionResetter;
        /// <summary>
        /// Turns a structure item plus its entity model into a list entry; every entry in Items,
        /// whatever its source, is created through this delegate.
        /// </summary>
        private readonly Func<IStructureItem, IEntityModel, ILocatedItemViewModel> locatedItemViewModelCreator;
        private readonly IDevicesCollectionProvider allDeviceCollectionProvider;
        private readonly IComponentService componentService;
        private readonly IFunctionService functionService;
        private readonly IAlarmComponentService alarmComponentService;
        private readonly IBuildingSideBarViewModel buildingSideBarViewModel;
        private readonly IBuildingFactory buildingFactory;
        /// <summary>
        /// Region name used both to clear the sidebar and as the parameter passed to an item's
        /// ShowSidebar command, so the two stay on the same region.
        /// </summary>
        private readonly string knxContainerSideBarRegionName = "KnxContainerSideBarRegion";
        private ILocatedItemViewModel selectedItem;

        /// <summary>
        /// Flat list holding every kind of entry together; the default collection view over it
        /// carries the text filter set up in the constructor.
        /// </summary>
        public SelsatiaObservableCollection<ILocatedItemViewModel> Items { get; } = new SelsatiaObservableCollection<ILocatedItemViewModel>();

        public LocatedItemsListViewModel(
            IBuildingFactory buildingFactory,
            Func<IStructureItem, IEntityModel, ILocatedItemViewModel> locatedItemViewModelCreator,
            IRegionResetter regionResetter,
            IBuildingSideBarViewModel buildingSideBarViewModel,
            IFunctionService functionService,
            IAlarmComponentService alarmComponentService,
            IDevicesCollectionProvider allDeviceCollectionProvider,
            IComponentService componentService)
        {
            this.alarmComponentService = alarmComponentService;
            this.functionService = functionService;
            this.allDeviceCollectionProvider = allDeviceCollectionProvider;
            this.componentService = componentService;
            this.buildingFactory = buildingFactory;
            this.locatedItemViewModelCreator = locatedItemViewModelCreator;
            this.regionResetter = regionResetter;
            this.buildingSideBarViewModel = buildingSideBarViewModel;

            OpenCommand = new RelayCommand(this.ExecuteOpenCommand, this.CanExecuteOpenCommand);
            RenameCommand = new RelayCommand(this.ExecuteRenameCommand, this.CanExecuteRenameCommand);
            DeleteCommand = new RelayCommand(this.ExecuteDeleteCommand, this.CanExecuteDeleteCommand);

            // The generators also register observers as they run, so the sources are observed from
            // construction onward.
            this.GenerateLocatedItems();
            this.GenerateDeviceItems();
            this.GenerateFunctionItems();

            // If the default view is not a ListCollectionView, no filter is installed and
            // FilterText has no effect beyond refreshing the view.
            var filteredView = CollectionViewSource.GetDefaultView(this.Items) as ListCollectionView;

            if (filteredView != null)
            {
                filteredView.IsLiveFiltering = true;
                // Live filtering makes the view re-run the filter on an item when one of these
                // four properties changes, so an edited item can enter or leave the filtered list
                // without a manual Refresh.
                filteredView.LiveFilteringProperties.Add(PropertyNameResolver.GetPropertyName<ILocatedItemViewModel>(vm => vm.Name));
                filteredView.LiveFilteringProperties.Add(PropertyNameResolver.GetPropertyName<ILocatedItemViewModel>(vm => vm.Location));
                filteredView.LiveFilteringProperties.Add(PropertyNameResolver.GetPropertyName<ILocatedItemViewModel>(vm => vm.Category));
                filteredView.LiveFilteringProperties.Add(PropertyNameResolver.GetPropertyName<ILocatedItemViewModel>(vm => vm.Type));
                filteredView.Filter = this.Filter;
            }
        }

        public bool IsExpanded
        {
            get => this.Get<bool>();

            set
            {
                this.Set(value);

                // Collapsing clears the selection, which through the SelectedItem setter also
                // closes the sidebar.
                if (!this.IsExpanded)
                {
                    this.SelectedItem = null;
                }
            }
        }

        public string FilterText
        {
            get => this.Get<string>();

            set
            {
                this.Set(value);
                // The filter depends on FilterText, which live filtering does not watch, so the
                // view must be refreshed explicitly.
                CollectionViewSource.GetDefaultView(this.Items).Refresh();
            }
        }

        public ILocatedItemViewModel SelectedItem
        {
            get => this.selectedItem;

            set
            {
                // The field backs the getter and is written before Set runs, so anything Set
                // triggers already reads the new selection.
                this.selectedItem = value;
                this.Set(value);
                // The sidebar is always cleared first, so selecting null or an item without a
                // usable ShowSidebar leaves it closed.
                this.ClearSidebars();

                // CanExecute is asked with null, while Execute gets the region name.
                if (this.selectedItem?.ShowSidebar != null && this.selectedItem.ShowSidebar.CanExecute(null))
                {
                    var parameter = this.knxContainerSideBarRegionName;

                    this.selectedItem.ShowSidebar.Execute(parameter);
                }
            }
        }

        public ICommand OpenCommand { get; set; }

        public ICommand RenameCommand { get; set; }

        public ICommand DeleteCommand { get; set; }

        public bool CanExecuteDeleteCommand(object @object)
        {
            // The command is enabled only when an item is selected and that item's own Delete
            // command allows it; ExecuteDeleteCommand relies on this guard because it dereferences
            // SelectedItem directly.
            return this.SelectedItem != null && this.SelectedItem.Delete.CanExecute(@object);
        }

        public void ExecuteDeleteCommand(object @object)
        {
            this.SelectedItem.Delete.Execute(@object);
        }

        private void GenerateLocatedItems()
        {
            // With no entry point the location part of the list stays empty, and no location
            // collection is observed.
            var building = this.buildingFactory.GetEntryPoint();
            if (building == null)
            {
                return;
            }

            // The factory must also implement this creator interface; otherwise the cast throws
            // InvalidCastException.
            var viewModel = ((IViewModelCreator<ILocationModel, ILocationViewModel>)this.buildingFactory).Create(building);
            this.Items.AddRange(this.GetLocationChildren(viewModel));
        }

        /// <summary>
        /// Depth-first pre-order over the location tree, without the parent itself: for children
        /// Floor A (containing Room A1) and Floor B the order is Floor A, Room A1, Floor B. As an
        /// iterator, its observer registration runs only when the result is enumerated.
        /// </summary>
        private IEnumerable<ILocatedItemViewModel> GetLocationChildren(ILocationViewModel parent)
        {
            new CollectionObserverFactory()
                .Observe(parent.Children)
                .OnChangeDo(this.HandleCollectionChanged)
                .Register(this);

            // Children that are not location view models are skipped here, although the observer
            // above watches the whole Children collection.
            foreach (var child in parent.Children.OfType<ILocationViewModel>())
            {
                yield return this.locatedItemViewModelCreator(child, child.Model);

                foreach (var locationChild in this.GetLocationChildren(child))
                {
                    yield return locationChild;
                }
            }
        }

        private void GenerateDeviceItems()
        {
            // The device collection itself is observed, so adding or removing a physical device
            // updates the list.
            var devices = this.allDeviceCollectionProvider.GetAllPhysicalDevices();

            new CollectionObserverFactory()
                .Observe(devices)
                .OnChangeDo(this.HandleCollectionChanged)
                .Register(this);

            this.Items.AddRange(devices.SelectMany(this.GetDeviceItems));
        }

        /// <summary>
        /// Yields the device's own entry first, then the entries of its sub-devices' components; no
        /// entry is made for a sub-device itself.
        /// </summary>
        private IEnumerable<ILocatedItemViewModel> GetDeviceItems(IPhysicalDeviceModel deviceModel)
        {
            yield return this.CreateLocatedItemViewModel(deviceModel);

            var subDevices = this.allDeviceCollectionProvider.GetSubDevices<ISubDeviceModel>(deviceModel);
            foreach (var subDevice in subDevices)
            {
                // Sub-devices of the Alarm system type take their components from the alarm
                // component service; all others use the component service, which also supplies
                // sub-components and channels.
                if (subDevice.SystemType.Equals(SystemTypeEnum.Alarm))
                {
                    foreach (var alarmComponentItem in this.GetAlarmComponents(subDevice))
                    {
                        yield return alarmComponentItem;
                    }
                }
                else
                {
                    foreach (var componentItem in this.GetComponents(subDevice))
                    {
                        yield return componentItem;
                    }
                }
            }
        }

        /// <summary>
        /// Entity models first get their structure view model from the factory, and the creator
        /// then pairs it with the model.
        /// </summary>
        private ILocatedItemViewModel CreateLocatedItemViewModel(IEntityModel entityModel)
        {
            var viewModel = this.buildingFactory.CreateViewModel(entityModel);

            return this.locatedItemViewModelCreator(viewModel, entityModel);
        }

        private IEnumerable<ILocatedItemViewModel> GetAlarmComponents(ISubDeviceModel subDeviceModel)
        {
            // Unlike the iterators, this method registers its observer as soon as it is called;
            // only the Select that creates the items is deferred until enumeration.
            var alarmComponents = this.alarmComponentService.GetComponents(subDeviceModel);
            new CollectionObserverFactory()
                .Observe(alarmComponents)
                .OnChangeDo(this.HandleCollectionChanged)
                .Register(this);

            return alarmComponents.Select(this.CreateLocatedItemViewModel);
        }

        private IEnumerable<ILocatedItemViewModel> GetComponents(ISubDeviceModel subDeviceModel)
        {
            var components = this.componentService.GetComponents(subDeviceModel);
            new CollectionObserverFactory()
                .Observe(components)
                .OnChangeDo(this.HandleCollectionChanged)
                .Register(this);

            // Each component yields its own entry followed by its sub-components and channels,
            // recursively, so related items sit next to each other.
            foreach (var component in components)
            {
                foreach (var componentItem in this.GetComponentItems(component))
                {
                    yield return componentItem;
                }
            }
        }

        private IEnumerable<ILocatedItemViewModel> GetComponentItems(IComponentModelBase componentModelBase)
        {
            yield return this.CreateLocatedItemViewModel(componentModelBase);

            foreach (var subComponentItem in this.GetSubComponentItems(componentModelBase))
            {
                yield return subComponentItem;
            }

            // The toggle is read each time a component's items are enumerated, including for
            // components added later through HandleCollectionChanged.
            if (FeatureToggle.Instance["ShowChannelsAndChannelRefsInBuildingStructure"])
            {
                foreach (var channelItem in this.GetChannelItems(componentModelBase))
                {
                    yield return channelItem;
                }
            }
        }

        private IEnumerable<ILocatedItemViewModel> GetSubComponentItems(IComponentModelBase componentModelBase)
        {
            // Only full components are asked for sub-components; other IComponentModelBase kinds,
            // such as sub-components, yield nothing here.
            if (componentModelBase is IComponentModel componentModel)
            {
                var subComponents = this.componentService.GetSubComponents(componentModel);
                new CollectionObserverFactory()
                    .Observe(subComponents)
                    .OnChangeDo(this.HandleCollectionChanged)
                    .Register(this);

                foreach (var subComponent in subComponents)
                {
                    foreach (var componentItem in this.GetComponentItems(subComponent))
                    {
                        yield return componentItem;
                    }
                }
            }
        }

        /// <summary>
        /// Like GetAlarmComponents, the observer is registered when this is called, and item
        /// creation is deferred.
        /// </summary>
        private IEnumerable<ILocatedItemViewModel> GetChannelItems(IComponentModelBase componentModel)
        {
            var channels = this.componentService.GetChannels(componentModel);
            new CollectionObserverFactory()
                .Observe(channels)
                .OnChangeDo(this.HandleCollectionChanged)
                .Register(this);

            return channels.Select(this.CreateLocatedItemViewModel);
        }

        private void GenerateFunctionItems()
        {
            var functions = this.functionService.GetFunctions();
            new CollectionObserverFactory()
                  .Observe(functions)
                  .OnChangeDo(this.HandleCollectionChanged)
                  .Register(this);

            this.Items.AddRange(functions.Select(this.CreateLocatedItemViewModel));
        }

        private bool Filter(object param)
        {
            // Anything that is not a located item is hidden.
            if (!(param is ILocatedItemViewModel casted))
            {
                return false;
            }

            // A null FilterText shows everything; an empty string is still passed to Matches.
            if (this.FilterText == null)
            {
                return true;
            }

            return casted.Matches(this.FilterText);
        }

        private void HandleCollectionChanged(NotifyCollectionChangedEventArgs eventArgs)
        {
            // Only Add and Remove are handled; Replace, Move and Reset leave the list unchanged.
            switch (eventArgs.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    var newItems = new List<ILocatedItemViewModel>();
                    // A new location is expanded to its whole subtree, and its Children collection
                    // also gets its own observer through GetLocationChildren.
                    foreach (var locationViewModel in eventArgs.NewItems.OfType<ILocationViewModel>())
                    {
                        newItems.Add(this.locatedItemViewModelCreator(locationViewModel, locationViewModel.Model));
                        // The ToArray calls force the generators to run now, so their item
                        // creation and observer registration happen inside this handler rather
                        // than later.
                        newItems.AddRange(this.GetLocationChildren(locationViewModel).ToArray());
                    }

                    newItems.AddRange(eventArgs.NewItems.OfType<IPhysicalDeviceModel>().SelectMany(this.GetDeviceItems).ToArray());
                    // Components and sub-components both go through GetComponentItems, but only
                    // IComponentModel instances go on to look up sub-components.
                    newItems.AddRange(eventArgs.NewItems.OfType<IComponentModel>().SelectMany(this.GetComponentItems).ToArray());
                    newItems.AddRange(eventArgs.NewItems.OfType<ISubComponentModel>().SelectMany(this.GetComponentItems).ToArray());
                    newItems.AddRange(eventArgs.NewItems.OfType<IChannelModel>().Select(this.CreateLocatedItemViewModel).ToArray());
                    newItems.AddRange(eventArgs.NewItems.OfType<IFunctionModel>().Select(this.CreateLocatedItemViewModel).ToArray());
                    newItems.AddRange(eventArgs.NewItems.OfType<IAlarmComponentModel>().Select(this.CreateLocatedItemViewModel).ToArray());

                    // Entries the list already contains are skipped, so a model reported by more
                    // than one observer is not listed twice.
                    this.Items.AddRange(newItems.Where(newItem => !this.Items.Contains(newItem)).ToArray());
                    break;
                // Removed models are matched by Id in two passes, once as location view models and
                // once as service objects; an entry is removed when its Id equals one of the
                // collected Ids.
                case NotifyCollectionChangedAction.Remove:
                    this.RemoveLocatedItems<ILocationViewModel>(eventArgs.OldItems, viewModel => viewModel.Id);
                    this.RemoveLocatedItems<IServiceObject>(eventArgs.OldItems, model => model.Id);
                    break;
            }
        }

        private void RemoveLocatedItems<TItemType>(IList itemsToRemove, Func<TItemType, IIdObject> getIndentifier)
        {
            // Old items of any other type are ignored by OfType, so each pass only sees its own
            // kind.
            var objectIdsToRemove = itemsToRemove.OfType<TItemType>().Select(getIndentifier).ToArray();
            var locatedItemsToRemove =
                this.Items.Where(listedItem => objectIdsToRemove.Contains(listedItem.Id)).ToArray();
            this.Items.Remove(locatedItemsToRemove);
        }

        private void ClearSidebars()
        {
            // Hides the sidebar and empties its region, so the views of the previous selection do
            // not remain.
            this.buildingSideBarViewModel.ShowSidebar = false;
            this.regionResetter.ClearViews(this.knxContainerSideBarRegionName);
        }

        private bool CanExecuteOpenCommand(object @object)
        {
            // Only a selection is required; the item's own Open command is not asked whether it
            // can execute.
            return this.SelectedItem != null;
        }

        private void ExecuteOpenCommand(object @object)
        {
            // With no selection this is a no-op.
            this.SelectedItem?.Open.Execute(@object);
        }

        private bool CanExecuteRenameCommand(object @object)
        {
            // Enabled only when an item is selected and that item's Rename command allows it;
            // ExecuteRenameCommand depends on this.
            return this.SelectedItem != null && this.SelectedItem.Rename.CanExecute(@object);
        }

        private void ExecuteRenameCommand(object @object)
        {
            this.SelectedItem.Rename.Execute(@object);
        }
    }
}
