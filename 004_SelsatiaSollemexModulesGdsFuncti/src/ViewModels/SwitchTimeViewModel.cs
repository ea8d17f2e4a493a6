/*
 * A view model for one switch-time channel model. It exposes the model's timer configurations as a
 * synced child collection, the device the channel runs on, and commands to add, delete, rename,
 * save and move it. Children, selected device, slot limit and used count are held in Lazy fields
 * that are set up during construction and only evaluated on first read. Adding, deleting and
 * saving each open a short-lived functional channel service from the factory, passing a
 * resource-key message and its parameters. The results then show up through the synced collection
 * and property notifications. The displayed name comes from a default-name provider whose
 * DisplayName changes are observed to refresh Name.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Properties;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels.DataPointHost;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels
{
    public class SwitchTimeViewModel : FunctionalItemViewModelBase, IViewModel
    {
        private readonly IFunctionalChannelServiceFactory functionalChannelServiceFactory;
        private readonly Lazy<IFunctionalChannelsDeviceViewModelList> deviceViewModelList;
        private readonly IAvailableChannels<ISwitchTimeModel> availableChannels;
        private readonly ITimerAndSceneSettingViewModelFactory timerAndSceneSettingViewModelFactory;
        private readonly ILocalizedDefaultChannelNameProvider<ISwitchTimeModel> switchTimeNameProvider;
        /// <summary>
        /// The Lazy fields are assigned by the Load methods, and the public properties read them
        /// without null checks, so the fields must be set before those properties are read.
        /// </summary>
        private Lazy<IObservableCollection<ITimerSettingViewModel>> children;
        private Lazy<FunctionalItemDeviceViewModel> selectedDevice;
        /// <summary>
        /// Computed at most once from the parent sub-device's timer constraints and never reloaded
        /// afterwards.
        /// </summary>
        private Lazy<int> maxNumberOfItems;
        /// <summary>
        /// Replaced by LoadNumberOfUsedItems whenever the children change, so the next read
        /// recounts the configurations.
        /// </summary>
        private Lazy<int> numberOfUsedItems;

        public SwitchTimeViewModel(
            ISwitchTimeModel model,
            IFunctionalChannelServiceFactory channelServiceFactory,
            ITimerAndSceneSettingViewModelFactory timerAndSceneSettingViewModelFactory,
            Lazy<IFunctionalChannelsDeviceViewModelList> deviceViewModelList,
            Func<ISwitchTimeModel, IAvailableChannels<ISwitchTimeModel>> createAvailableChannels,
            Func<ISwitchTimeModel,IFunctionalItemDataPointHost<ISwitchTimeModel>> dataPointHost,
            Func<ICommand, Func<string>, Action, ICommandMessageDecorator> createCommandMessageDecorator,
            Func<ISwitchTimeModel, Func<IPhysicalDeviceModel>, IChangeRunsOnCommand<ISwitchTimeModel>> createChangeRunsOnCommand,
            IFocusSelectionBuffer focusSelectionBuffer,
            Func<ISwitchTimeModel, ILocalizedDefaultChannelNameProvider<ISwitchTimeModel>> defaultNameProviderCreator)
            : base(focusSelectionBuffer)
        {
            this.deviceViewModelList = deviceViewModelList;
            functionalChannelServiceFactory = channelServiceFactory;
            this.timerAndSceneSettingViewModelFactory = timerAndSceneSettingViewModelFactory;
            Model = model;
            UISortIndex = CalculateUiSortIndex(model);
            DataPointHost = dataPointHost(model);

            Id = Model.Id;
            switchTimeNameProvider = defaultNameProviderCreator(model);

            // Re-runs UpdateName each time the provider's DisplayName changes; the direct call
            // after it sets Name before any change arrives.
            PropertyObserverFactory.CreateStatic(switchTimeNameProvider, () => switchTimeNameProvider.DisplayName, _ =>
            {
                UpdateName();
            }).Register(this);
            UpdateName();

            // Add can execute only while the used count is below the maximum. For example, with a
            // maximum of 3 and 3 configurations it is disabled. With a maximum of 0 it is never
            // enabled. The decorator is given the NoChannelLeft message and an empty action.
            AddCommand =
                createCommandMessageDecorator(
                    new RelayCommand(AddSwitchTimeSetting, _ => NumberOfUsedItems < MaxNumberOfItems),
                    () => Properties.Resources.NoChannelLeft,
                    () => { });
            SaveCommand = new RelayCommand(Save);
            DeleteCommand = new RelayCommand(DeleteSwitchTimeModel);
            // The device is supplied as a lambda, so the command reads SelectedDevice when it
            // runs, not at construction. RaiseSelectedDeviceChanged is passed as the decorator's
            // action.
            ChangeRunsOnCommand =
                createCommandMessageDecorator(
                    createChangeRunsOnCommand(Model, () => SelectedDevice.Model),
                    () => Properties.Resources.NoChannelLeft,
                    RaiseSelectedDeviceChanged);
            DeleteSwitchTimeSettingCommand = new RelayCommand(DeleteSwitchTimeSetting);
            availableChannels = createAvailableChannels(model);
            // These four calls only create the Lazy wrappers. LoadNumberOfUsedItems also raises
            // NumberOfUsedItems during construction.
            LoadChildren();
            LoadSelectedDevice();
            LoadMaximumNumberOfItems();
            LoadNumberOfUsedItems();
            AddCommandString = Sollemex.Resources.Resources.CreateTimeConfiguration;
            // Renaming only sets the focus trigger's Id to this model's Id.
            RenameCommand = new RelayCommand(_ => { FocusAndSelectionTrigger.Id = Model.Id; });
            SetAutomationId(model.LogicalName);
        }

        public ICommand ChangeRunsOnCommand { get; private set; }

        public int NumberOfUsedItems => numberOfUsedItems.Value;

        public int MaxNumberOfItems => maxNumberOfItems.Value;

        public IObservableCollection<FunctionalItemDeviceViewModel> DevicesList => deviceViewModelList.Value;

        public override IObservableCollection<IFunctionalItemViewModel> Children => children.Value;

        public IIdObject Id { get; private set; }

        public ISwitchTimeModel Model { get; private set; }

        public IFunctionalItemDataPointHost<ISwitchTimeModel> DataPointHost { get; set; }

        public FunctionalItemDeviceViewModel SelectedDevice => selectedDevice.Value;

        public ICommand DeleteSwitchTimeSettingCommand { get; private set; }

        public ICommand SaveCommand { get; private set; }

        public IAvailableChannels<ISwitchTimeModel> AvailableTimerChannels => availableChannels;

        public string UISortIndex { get; }

        /// <summary>
        /// Returns null when the model is not a T.
        /// </summary>
        public T GetModel<T>()
            where T : class
        {
            return Model as T;
        }

        public override void UpdateDetailView()
        {
            UpdateName();
        }

        private void LoadChildren()
        {
            // The collection is built on the first read of Children. It mirrors
            // Model.TimerConfigurations, creating one child view model per configuration through
            // the factory and matching existing children to configurations by Equals on their
            // Model.
            children =
                new Lazy<IObservableCollection<ITimerSettingViewModel>>(
                    () =>
                    {
                        var collection = SyncedViewModelCollection<ITimerConfiguration, ITimerSettingViewModel>.Create(
                            Model.TimerConfigurations,
                            settingsModel => timerAndSceneSettingViewModelFactory.Create(this, settingsModel),
                            (timerSettingViewModel, timerConfiguration) => timerConfiguration.Equals(
                                timerSettingViewModel.Model));
                        // Keeps the used count and the Children notification in step with every
                        // change to the synced collection.
                        collection.CollectionChanged += ChildrenCollectionChanged;
                        return collection;
                    });
        }

        private void ChildrenCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            // Swaps in a fresh Lazy before raising, so bindings that re-read NumberOfUsedItems get
            // the new count and AddCommand's condition sees it.
            LoadNumberOfUsedItems();
            RaisePropertyChanged(() => Children);
        }

        private void LoadSelectedDevice()
        {
            // The parent physical device is fetched once through a service. It is then matched
            // with == against the Model of each entry in DevicesList; the result is null if none
            // matches.
            selectedDevice = new Lazy<FunctionalItemDeviceViewModel>(
                () =>
                {
                    using (var functionalChannelService = functionalChannelServiceFactory.Create())
                    {
                        var parentDevice =
                            functionalChannelService.GetParentDeviceOf<IPhysicalDeviceModel>(Model);
                        return DevicesList.FirstOrDefault(d => d.Model == parentDevice);
                    }
                });
        }

        private void LoadMaximumNumberOfItems()
        {
            maxNumberOfItems =
                new Lazy<int>(
                    () =>
                    {
                        using (var functionalChannelService = functionalChannelServiceFactory.Create())
                        {
                            var parentDevice = functionalChannelService.GetParentDeviceOf<ISubDeviceModel>(Model);
                            // If the parent, its constraints or its timer constraint is missing,
                            // the limit is 0.
                            if (parentDevice != null && parentDevice.DeviceConstraints != null &&
                                parentDevice.DeviceConstraints.Timer != null)
                            {
                                return parentDevice.DeviceConstraints.Timer.SwitchTimesPerTimer;
                            }

                            return 0;
                        }
                    });
        }

        private void LoadNumberOfUsedItems()
        {
            // Counts by enumerating the configurations when the value is first read after each
            // reload.
            numberOfUsedItems = new Lazy<int>(() => Model.TimerConfigurations.ToList().Count);
            RaisePropertyChanged(() => NumberOfUsedItems);
        }

        private void AddSwitchTimeSetting(object obj)
        {
            using (var functionalChannelService = functionalChannelServiceFactory.Create(
                PropertyNameResolver.GetPropertyName(() => Properties.Resources.TimerSettingAdded),
                Name))
            {
                // A one-shot handler is attached before the service creates the setting. The
                // resulting child view model, added through the synced collection, then becomes
                // the selected tree item. Reading Children here also forces the collection to be
                // built.
                Children.CollectionChanged += Children_CollectionChanged_only_for_AddHandler;
                functionalChannelService.CreateTimeOrSceneSetting(Model);
                // Expands this node so the new child is visible.
                IsTreeItemExpanderExpanded = true;
            }
        }

        void Children_CollectionChanged_only_for_AddHandler(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Other actions are ignored. The handler stays attached until an Add arrives whose
            // first new item is a TimerSettingViewModel.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                var model = e.NewItems[0] as TimerSettingViewModel;
                if (model != null)
                {
                    model.IsTreeItemSelected = true;
                    Children.CollectionChanged -= Children_CollectionChanged_only_for_AddHandler;
                }
            }
        }

        private void DeleteSwitchTimeModel(object obj)
        {
            using (var functionalChannelService = functionalChannelServiceFactory.Create(
                PropertyNameResolver.GetPropertyName(() => Properties.Resources.SwitchTimeHasBeenDeleted),
                Name))
            {
                // Deleting disables the channel through the service; no model is removed here.
                functionalChannelService.DisableChannel(Model);
            }
        }

        private void Save(object obj)
        {
            var actionMessage = PropertyNameResolver.GetPropertyName(() => Properties.Resources.SwitchTimeWasSaved);
            var actionParams = new[] { Model.EntityName };
            // The "Name" parameter marks a rename: the name is validated and trimmed, and the
            // Renamed message is used. actionParams captures EntityName before it is overwritten,
            // so the old name comes first; for example, old "A" and typed " B " give ["A", "B"].
            if (obj as string == "Name")
            {
                // When the name is rejected or unchanged, Save returns without persisting
                // anything.
                if (!CanUpdateName())
                {
                    return;
                }

                Name = Name.Trim();
                actionMessage = PropertyNameResolver.GetPropertyName(() => global::Selsatia.Sollemex.Modules.GdsFunctionalChannels.Properties.Resources.Renamed);
                actionParams = new[] { Model.EntityName, Name };
                Model.EntityName = Name;
            }

            using (var functionalChannelService = functionalChannelServiceFactory.Create(actionMessage, actionParams))
            {
                functionalChannelService.UpdateModel(Model);
            }
        }

        private bool CanUpdateName()
        {
            // The name is only checked when Name has no validation errors.
            if (!ErrorsContainer.GetErrors(() => Name).Any())
            {
                bool nameChanged;
                // The provider returns the name to keep and reports whether it differs. When it
                // does not, Name is raised so bound views re-read the value.
                InternalName = switchTimeNameProvider.CheckCustomName(InternalName, out nameChanged);
                if (!nameChanged)
                {
                    RaisePropertyChanged(() => Name);
                }
                return nameChanged;
            }
            return false;
        }

        private void DeleteSwitchTimeSetting(object obj)
        {
            // The parameter must be a TimerSettingViewModel, and its Model an ISceneSetting;
            // otherwise the casts throw an InvalidCastException.
            var timerSettingViewModel = (TimerSettingViewModel)obj;
            using (var functionalChannelService = functionalChannelServiceFactory.Create(
                PropertyNameResolver.GetPropertyName(
                    () => Properties.Resources.TimerSettingHasBeenDeleted),
                timerSettingViewModel.Name))
            {
                functionalChannelService.DeleteTimeOrSceneSetting(Model, (ISceneSetting)timerSettingViewModel.Model);
            }
        }

        private void UpdateName()
        {
            // Clears stale validation errors before Name is reset from the provider.
            ErrorsContainer.ClearErrors(() => Name);

            // Both the editable and the displayed name take the provider's value, replacing any
            // unsaved edit.
            InternalName = switchTimeNameProvider.DisplayName;
            DisplayName = switchTimeNameProvider.DisplayName;

            RaisePropertyChanged(() => Name);
        }

        /// <summary>
        /// Used as the callback given to the change-runs-on decorator.
        /// </summary>
        private void RaiseSelectedDeviceChanged()
        {
            RaisePropertyChanged(() => SelectedDevice);
        }
    }
}
