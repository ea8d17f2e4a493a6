/*
 * View model for one switch time set. It exposes commands to add and delete timer settings, save
 * or rename the set, delete the set and change the device it runs on. The child list, selected
 * device, maximum count and used count are built lazily on first read. Children stay synced with
 * Model.TimerConfigurations, and each change to them rebuilds the used-count lazy, which
 * AddCommand's can-execute compares with the device limit. The add, delete and save actions each
 * open a functional channel service with a log resource name and arguments, call it, and dispose
 * it.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using System.ComponentModel;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Properties;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels.DataPointHost;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels
{
    public class
        SwitchTimeSetViewModel : FunctionalItemViewModelBase, IViewModel
    {
        /// <summary>
        /// Creates a new, disposable channel service for each lookup or write; no service instance
        /// is kept between calls.
        /// </summary>
        private readonly IFunctionalChannelServiceFactory functionalChannelServiceFactory;
        private readonly Lazy<IFunctionalChannelsDeviceViewModelList> deviceViewModelList;
        private readonly Lazy<IAvailableChannels<ISwitchTimeSetModel>> availableChannels;
        private readonly ITimerAndSceneSettingViewModelFactory timerAndSceneSettingViewModelFactory;
        private readonly ILocalizedDefaultChannelNameProvider<ISwitchTimeSetModel> switchTimeSetNameProvider;
        /// <summary>
        /// Stays unbuilt until Children is first read; only then is the synced collection and its
        /// change observer created.
        /// </summary>
        private Lazy<IObservableCollection<IFunctionalItemViewModel>> children;
        private Lazy<FunctionalItemDeviceViewModel> selectedDevice;

        /// <summary>
        /// Read once from the parent device's constraints and never recomputed.
        /// </summary>
        private Lazy<int> maxNumberOfItems;
        /// <summary>
        /// Replaced by a fresh Lazy on every child collection change, so the next read counts the
        /// timer configurations again.
        /// </summary>
        private Lazy<int> numberOfUsedItems;

        public SwitchTimeSetViewModel(ISwitchTimeSetModel model,
            IFunctionalChannelServiceFactory channelServiceFactory,
            ITimerAndSceneSettingViewModelFactory timerAndSceneSettingViewModelFactory,
            Lazy<IFunctionalChannelsDeviceViewModelList> deviceViewModelList,
            Func<ISwitchTimeSetModel, IAvailableChannels<ISwitchTimeSetModel>> createAvailableChannels,
            Func<ISwitchTimeSetModel, IFunctionalItemDataPointHost<ISwitchTimeSetModel>> dataPointHost,
            Func<ICommand, Func<string>, Action, ICommandMessageDecorator> createCommandMessageDecorator,
            Func<ISwitchTimeSetModel, Func<IPhysicalDeviceModel>,
                IChangeRunsOnCommand<ISwitchTimeSetModel>> createChangeRunsOnCommand,
            IFocusSelectionBuffer focusSelectionBuffer,
            Func<ISwitchTimeSetModel, ILocalizedDefaultChannelNameProvider<ISwitchTimeSetModel>>
                defaultNameProviderCreator)
            : base(focusSelectionBuffer)
        {
            this.deviceViewModelList = deviceViewModelList;

            functionalChannelServiceFactory = channelServiceFactory;
            this.timerAndSceneSettingViewModelFactory = timerAndSceneSettingViewModelFactory;

            Model = model;
            UISortIndex = CalculateUiSortIndex(model);
            DataPointHost = dataPointHost(model);
            Id = model.Id;
            switchTimeSetNameProvider = defaultNameProviderCreator(model);

            // Re-runs UpdateName whenever the provider's DisplayName changes, so the shown name
            // follows the localized default.
            PropertyObserverFactory
                .CreateStatic(switchTimeSetNameProvider, () => switchTimeSetNameProvider.DisplayName,
                    x => UpdateName()).Register(this);

            UpdateName();

            // Add is enabled only while used < max, e.g. 3 used of 4 allows one more and 4 of 4
            // blocks it; when the device gives no timer constraints max is 0 and Add is never
            // enabled.
            AddCommand = createCommandMessageDecorator(
                new RelayCommand(AddSwitchTimeSetting, c => NumberOfUsedItems < MaxNumberOfItems),
                () => Properties.Resources.NoChannelLeft, () => { });

            SaveCommand = new RelayCommand(Save);
            DeleteCommand = new RelayCommand(DeleteSwitchTimeSet);
            DeleteSwitchTimeSettingCommand = new RelayCommand(DeleteSwitchTimeSetting);

            availableChannels = new Lazy<IAvailableChannels<ISwitchTimeSetModel>>(() => createAvailableChannels(model));

            // These calls only install lazies, so device lookups and collection creation happen
            // when the properties are first read, not here.
            LoadSelectedDevice();
            LoadChildren();
            LoadMaximumNumberOfItems();
            LoadNumberOfUsedItems();

            AddCommandString = Sollemex.Resources.Resources.CreateTimeConfiguration;

            // Renaming only points the focus trigger at this model's Id; the name change itself is
            // saved through SaveCommand with "Name".
            RenameCommand = new RelayCommand(s => FocusAndSelectionTrigger.Id = Model.Id);
            // The device is read through a delegate, so the command sees SelectedDevice at
            // execution time rather than at construction.
            ChangeRunsOnCommand = createCommandMessageDecorator(
                createChangeRunsOnCommand(Model, () => SelectedDevice.Model), () => Properties.Resources.NoChannelLeft,
                () => { });

            SetAutomationId(model.LogicalName);
        }

        public ICommand ChangeRunsOnCommand { get; private set; }

        public IIdObject Id { get; private set; }

        public FunctionalItemDeviceViewModel SelectedDevice
        {
            get { return selectedDevice.Value; }
        }

        public ISwitchTimeSetModel Model { get; private set; }

        public IFunctionalItemDataPointHost<ISwitchTimeSetModel> DataPointHost { get; set; }

        public IObservableCollection<FunctionalItemDeviceViewModel> DevicesList
        {
            get { return deviceViewModelList.Value; }
        }

        public int NumberOfUsedItems
        {
            get { return numberOfUsedItems.Value; }
        }

        public int MaxNumberOfItems
        {
            get { return maxNumberOfItems.Value; }
        }

        public override IObservableCollection<IFunctionalItemViewModel> Children
        {
            get { return children.Value; }
        }

        public ICommand DeleteSwitchTimeSettingCommand { get; private set; }

        public ICommand SaveCommand { get; private set; }

        public IAvailableChannels<ISwitchTimeSetModel> AvailableTimerChannels
        {
            get { return availableChannels.Value; }
        }

        public string UISortIndex { get; }

        /// <summary>
        /// Returns null when Model is not a T.
        /// </summary>
        public T GetModel<T>() where T : class
        {
            return Model as T;
        }

        public override void UpdateDetailView()
        {
            UpdateName();
        }

        private void LoadChildren()
        {
            children = new Lazy<IObservableCollection<IFunctionalItemViewModel>>(() =>
            {
                // Each timer configuration gets a view model from the factory, with this object as
                // parent, and the two are paired by matching Index.
                var childrenCollection =
                    SyncedViewModelCollection<ITimerConfiguration, ITimerSettingViewModel>.Create(
                        (IObservableCollection<ITimerConfiguration>) Model.TimerConfigurations,
                        settingsModel => timerAndSceneSettingViewModelFactory.Create(this, settingsModel),
                        (timerSettingViewModel, timerConfiguration) =>
                            timerSettingViewModel.Model.Index == timerConfiguration.Index);

                // Every add, remove or reset in the children triggers a recount of used items.
                new CollectionObserverFactory().Observe(childrenCollection)
                    .OnChangeDo(ChildrenCollectionChanged).Register(this);

                return childrenCollection;
            });
        }

        private void ChildrenCollectionChanged(NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            LoadNumberOfUsedItems();
        }

        private void LoadSelectedDevice()
        {
            selectedDevice = new Lazy<FunctionalItemDeviceViewModel>(() =>
            {
                using (var functionalChannelService = functionalChannelServiceFactory.Create())
                {
                    var parentDevice = functionalChannelService.GetParentDeviceOf<IPhysicalDeviceModel>(Model);

                    // Matching uses reference equality on the interface-typed models;
                    // SelectedDevice is null when no list entry holds that device.
                    return DevicesList.FirstOrDefault(d => d.Model == parentDevice);
                }
            });
        }

        private void LoadMaximumNumberOfItems()
        {
            maxNumberOfItems = new Lazy<int>(() =>
            {
                using (var functionalChannelService = functionalChannelServiceFactory.Create())
                {
                    // The parent is fetched as a sub-device here because the timer constraints
                    // live on ISubDeviceModel, unlike the physical-device lookup for
                    // SelectedDevice.
                    var parentDevice = functionalChannelService.GetParentDeviceOf<ISubDeviceModel>(Model);

                    // A missing parent, missing constraints or missing timer section each yield 0.
                    if (parentDevice?.DeviceConstraints?.Timer != null)
                    {
                        var maxNumberOfItems = parentDevice.DeviceConstraints.Timer.SwitchTimesPerTimer;
                        return maxNumberOfItems;
                    }

                    return 0;
                }
            });
        }

        private void LoadNumberOfUsedItems()
        {
            numberOfUsedItems = new Lazy<int>(() =>
            {
                // Counts the configurations at the time of first read after the lazy is rebuilt,
                // not at rebuild time.
                var usedItems = Model.TimerConfigurations.ToList().Count;
                return usedItems;
            });

            // Raised right after the rebuild so bindings reread the property, which evaluates the
            // new lazy.
            RaisePropertyChanged(() => NumberOfUsedItems);
        }

        private void AddSwitchTimeSetting(object obj)
        {
            using (
                var functionalChannelService =
                    functionalChannelServiceFactory.Create(
                        PropertyNameResolver.GetPropertyName(() => Properties.Resources.TimerSettingAdded), Name))
            {
                // Attached before the create call so the Add event for the new setting is caught
                // and that item gets selected.
                Children.CollectionChanged += Children_CollectionChanged_only_for_AddHandler;

                functionalChannelService.CreateTimeOrSceneSetting(Model);

                // Expands the tree node so the newly added and selected child is visible.
                IsTreeItemExpanderExpanded = true;
            }
        }

        private void Children_CollectionChanged_only_for_AddHandler(object sender,
            NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Only the first new item is checked; the handler detaches only once it sees a
                // TimerSettingViewModel, so other added item types leave it attached.
                var sceneSettingViewModel = e.NewItems[0] as TimerSettingViewModel;

                if (sceneSettingViewModel != null)
                {
                    sceneSettingViewModel.IsTreeItemSelected = true;
                    Children.CollectionChanged -= Children_CollectionChanged_only_for_AddHandler;
                }
            }
        }

        private void DeleteSwitchTimeSet(object obj)
        {
            using (
                var functionalChannelService =
                    functionalChannelServiceFactory.Create(
                        PropertyNameResolver.GetPropertyName(() => Properties.Resources.SwitchTimeSetHasBeenDeleted), Name))
            {
                // Deleting the set is done by disabling its channel rather than removing it.
                functionalChannelService.DisableChannel(Model);
            }
        }

        private void Save(object propertyName)
        {
            // The command parameter is the property name; a non-string parameter throws here.
            var propertyString = (string) propertyName;
            var logEntry = PropertyNameResolver.GetPropertyName(() => Properties.Resources.SwitchTimeSetWasSaved);
            var arguments = new[] {Model.EntityName};

            // For "Name", e.g. renaming "Old" to " New ", the name is validated, trimmed to "New",
            // logged as Renamed with ("Old", "New"), then written to the model; any other property
            // logs SwitchTimeSetWasSaved with the current entity name.
            if (propertyString == nameof(Name))
            {
                // An invalid name stops the save entirely, so the model is not updated.
                if (!CanUpdateName()) return;

                Name = Name.Trim();
                logEntry = PropertyNameResolver.GetPropertyName(() => Properties.Resources.Renamed);
                // Built before EntityName is overwritten, so the old name comes first in the log
                // arguments.
                arguments = new[] {Model.EntityName, Name};
                Model.EntityName = Name;
            }

            using (var functionalChannelService = functionalChannelServiceFactory.Create(logEntry, arguments))
            {
                functionalChannelService.UpdateModel(Model);
            }
        }

        private void DeleteSwitchTimeSetting(object obj)
        {
            // The parameter must be a TimerSettingViewModel, and its Model must be an
            // ISceneSetting, or the casts throw.
            var tmi = (TimerSettingViewModel) obj;

            using (
                var functionalChannelService =
                    functionalChannelServiceFactory.Create(
                        PropertyNameResolver.GetPropertyName(() => Properties.Resources.TimerSettingHasBeenDeleted), tmi.Name))
            {
                functionalChannelService.DeleteTimeOrSceneSetting(Model, (ISceneSetting) tmi.Model);
            }
        }

        private bool CanUpdateName()
        {
            // Validation runs only when Name has no recorded errors; existing errors make the
            // rename fail immediately.
            if (!ErrorsContainer.GetErrors(() => Name).Any())
            {
                bool isValid;

                // The provider may return a changed name and reports through isValid whether the
                // custom name is acceptable.
                InternalName = switchTimeSetNameProvider.CheckCustomName(InternalName, out isValid);

                if (!isValid)
                {
                    // Notifies views bound to Name so they reread it after InternalName was
                    // replaced.
                    RaisePropertyChanged(() => Name);
                }

                return isValid;
            }

            return false;
        }

        private void UpdateName()
        {
            // Clears errors and resets both names to the provider's value, which drops any unsaved
            // edits to Name.
            ErrorsContainer.ClearErrors(() => Name);
            DisplayName = switchTimeSetNameProvider.DisplayName;
            InternalName = switchTimeSetNameProvider.DisplayName;

            RaisePropertyChanged(() => Name);
        }
    }
}
