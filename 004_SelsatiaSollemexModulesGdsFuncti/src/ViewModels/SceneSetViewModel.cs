/*
 * Presents one scene set channel: it wraps an ISceneSetModel and exposes its scene settings as
 * child view models, the device it runs on, the used and maximum scene counts, and commands to
 * add, delete, rename, save and move the channel. Most derived values sit in Lazy fields, so
 * service queries and factory calls run on first read rather than in the constructor. Each change
 * opens a functional channel service in a using block, given a log key and its arguments, and
 * calls one service method on it. The children track Model.SceneConfigurations, and every change
 * to them resets the used-item count that the add command checks. Naming goes through the default
 * name provider: a change in its DisplayName re-runs UpdateName, and Save checks and trims a new
 * name before writing it to the model.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels.DataPointHost;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;
using Selsatia.Sollemex.Universal.Mvvm;
using Resources = Selsatia.Sollemex.Modules.GdsFunctionalChannels.Properties.Resources;


namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels
{
	public class SceneSetViewModel : FunctionalItemViewModelBase, IViewModel, INotifyPropertyChanged
	{
		private readonly IFunctionalChannelServiceFactory functionalChannelServiceFactory;
		private readonly ITimerAndSceneSettingViewModelFactory timerAndSceneSettingViewModelFactory;


		private readonly Lazy<IFunctionalItemDataPointHost<ISceneSetModel>> dataPointHost;
		private readonly Lazy<IFunctionalChannelsDeviceViewModelList> deviceViewModelList;
		private readonly Lazy<IAvailableChannels<ISceneSetModel>> availableChannels;
		private readonly ILocalizedDefaultChannelNameProvider<ISceneSetModel> sceneSetNameProvider;
		/// <summary>
		/// These four fields are not readonly because the Load methods assign fresh Lazy instances;
		/// numberOfUsedItems is replaced on every change to the children.
		/// </summary>
		private Lazy<FunctionalItemDeviceViewModel> selectedDevice;
		private Lazy<int> maxNumberOfItems;
		private Lazy<int> numberOfUsedItems;
		private Lazy<IObservableCollection<IFunctionalItemViewModel>> children;

		public SceneSetViewModel(ISceneSetModel model, IFunctionalChannelServiceFactory functionalChannelService, ITimerAndSceneSettingViewModelFactory timerAndSceneSettingViewModelFactory, Lazy<IFunctionalChannelsDeviceViewModelList> deviceViewModelList, Func<ISceneSetModel, IAvailableChannels<ISceneSetModel>> createAvailableChannel, IFocusSelectionBuffer focusSelectionBuffer, Func<ISceneSetModel, IFunctionalItemDataPointHost<ISceneSetModel>> createSceneDataPointCollectionHost, Func<IChannelModel, ITriggerDataPointHost> triggerDataPointHost, Func<ICommand, Func<string>, Action, ICommandMessageDecorator> createCommandMessageDecorator, Func<ISceneSetModel, Func<IPhysicalDeviceModel>, IChangeRunsOnCommand<ISceneSetModel>> createChangeRunsOnCommand, Func<ISceneSetModel, ILocalizedDefaultChannelNameProvider<ISceneSetModel>> defaultNameProviderCreator) : base(focusSelectionBuffer)
		{
			functionalChannelServiceFactory = functionalChannelService;
			this.timerAndSceneSettingViewModelFactory = timerAndSceneSettingViewModelFactory;
			this.deviceViewModelList = deviceViewModelList;
			Model = model;
			UISortIndex = CalculateUiSortIndex(model);
			dataPointHost = new Lazy<IFunctionalItemDataPointHost<ISceneSetModel>>(() => createSceneDataPointCollectionHost.Invoke(model));
			TriggerDataPointHost = triggerDataPointHost(model);

			sceneSetNameProvider = defaultNameProviderCreator.Invoke(model);
			// The observer is registered on this instance and calls UpdateName whenever the
			// provider's DisplayName changes.
			PropertyObserverFactory.CreateStatic(sceneSetNameProvider, () => sceneSetNameProvider.DisplayName, (ILocalizedDefaultChannelNameProvider<ISceneSetModel> x) => UpdateName())
				.Register(this);

			// sceneSetNameProvider must be assigned before UpdateName runs. The Load calls only
			// set up Lazy factories, so no service call is made here.
			UpdateName();
			LoadSelectedDevice();
			LoadChildren();
			LoadMaximumNumberOfItems();
			LoadNumberOfUsedItems();
			// CanExecute compares the two counts. With a maximum of 8 and 8 settings in use,
			// adding is disabled. A maximum of 0, when no constraints are found, disables it
			// always.
			AddCommand = createCommandMessageDecorator.Invoke(new RelayCommand(AddSceneSetSetting, obj => (NumberOfUsedItems < MaxNumberOfItems)), () => global::Selsatia.Sollemex.Modules.GdsFunctionalChannels.Properties.Resources.NoChannelLeft, () => { });
			DeleteCommand = new RelayCommand(DeleteSceneSetChannel);
			DeleteSwitchTimeSettingCommand = new RelayCommand(DeleteSceneSetting);
			SaveCommand = new RelayCommand(Save);
			AddCommandString = global::Selsatia.Sollemex.Resources.Resources.CreateSceneConfiguration;
			RenameCommand = new RelayCommand(obj => FocusAndSelectionTrigger.Id = Model.Id);
			// The device is passed as a function, so SelectedDevice is read when the command runs,
			// not at construction.
			ChangeRunsOnCommand = createCommandMessageDecorator.Invoke(createChangeRunsOnCommand.Invoke(Model, () => SelectedDevice.Model), () => global::Selsatia.Sollemex.Modules.GdsFunctionalChannels.Properties.Resources.NoChannelLeft, () => { });

			availableChannels = new Lazy<IAvailableChannels<ISceneSetModel>>(() => createAvailableChannel(model));

			SetAutomationId(model.LogicalName);
		}

		public override IObservableCollection<IFunctionalItemViewModel> Children => children.Value;

		public ICommand DeleteSwitchTimeSettingCommand { get; private set; }
		public ICommand SaveCommand { get; private set; }

		public IFunctionalItemDataPointHost<ISceneSetModel> DataPointHost => dataPointHost.Value;
		public ITriggerDataPointHost TriggerDataPointHost { get; private set; }
		public ISceneSetModel Model { get; set; }
		public IIdObject Id => Model.Id;
		public IObservableCollection<FunctionalItemDeviceViewModel> DevicesList => deviceViewModelList.Value;

		public FunctionalItemDeviceViewModel SelectedDevice => selectedDevice.Value;
		public IAvailableChannels<ISceneSetModel> AvailableTimerChannels => availableChannels.Value;
		public int NumberOfUsedItems => numberOfUsedItems.Value;

		public int MaxNumberOfItems => maxNumberOfItems.Value;
		public string UISortIndex { get; }
		public ICommand ChangeRunsOnCommand { get; private set; }


		public override void UpdateDetailView()
		{
			UpdateName();
		}

		public T GetModel<T>() where T : class
		{
			return Model as T;
		}

		private void AddSceneSetSetting(object obj)
		{
			using (IFunctionalChannelService functionalChannelService = functionalChannelServiceFactory.Create(PropertyNameResolver.GetPropertyName(() => Properties.Resources.SceneAddedToSceneSet), this.Name))
			{
				// The handler is attached before the setting is created so that the Add event for
				// the new child selects it. Reading Children here also forces the lazy collection
				// to exist.
				Children.CollectionChanged += Children_CollectionChanged_only_for_AddHandler;
				functionalChannelService.CreateTimeOrSceneSetting(Model);
				IsTreeItemExpanderExpanded = true;
			}
		}

		private void Children_CollectionChanged_only_for_AddHandler(object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					// Only the first new item is checked. The handler removes itself only once a
					// SceneSettingViewModel arrives; other additions leave it attached.
					if (e.NewItems[0] is SceneSettingViewModel sceneSettingViewModel)
					{
						sceneSettingViewModel.IsTreeItemSelected = true;
						Children.CollectionChanged -= Children_CollectionChanged_only_for_AddHandler;
					}
					break;
			}

		}

		private void LoadSelectedDevice()
		{
			selectedDevice = new Lazy<FunctionalItemDeviceViewModel>(() =>
			{
				using (IFunctionalChannelService functionalChannelService = functionalChannelServiceFactory.Create())
				{
					IPhysicalDeviceModel parentDevice = functionalChannelService.GetParentDeviceOf<IPhysicalDeviceModel>(Model);
					// Devices are matched by reference to the parent model; the result is null
					// when no entry matches.
					return DevicesList.FirstOrDefault(d => d.Model == parentDevice);
				}
			});
		}

		private void DeleteSceneSetChannel(object obj)
		{
			using (IFunctionalChannelService functionalChannelService = functionalChannelServiceFactory.Create(PropertyNameResolver.GetPropertyName(() => Properties.Resources.SceneSetChannelHasBeenDeleted), this.Name))
			{
				functionalChannelService.DisableChannel<ISceneSetModel>(Model);
			}
		}

		private void LoadChildren()
		{
			children = new Lazy<IObservableCollection<IFunctionalItemViewModel>>(() =>
			{
				// Child view models are created by the timer and scene setting factory, with this
				// view model as their parent.
				IObservableCollection<ISceneSettingViewModel> childrenCollection = SyncedViewModelCollection<ISceneSetting, ISceneSettingViewModel>.Create(
					Model.SceneConfigurations,
					settingsModel => timerAndSceneSettingViewModelFactory.Create(this, settingsModel),
					(sceneSettingViewModel, sceneSetting) => sceneSettingViewModel.Model.Index == sceneSetting.Index);

				// Any add, remove or reset in the children triggers a recount of used items.
				childrenCollection.Observe()
					.OnChangeDo(ChildrenCollectionChanged)
					.Register(this);

				return childrenCollection;
			});
		}


		private void ChildrenCollectionChanged(NotifyCollectionChangedEventArgs args)
		{
			LoadNumberOfUsedItems();
		}


		private void LoadMaximumNumberOfItems()
		{
			maxNumberOfItems = new Lazy<int>(() =>
			{
				using (IFunctionalChannelService functionalChannelService = functionalChannelServiceFactory.Create())
				{
					// A null at any step, whether no sub-device, no constraints or no scene data,
					// yields 0.
					return functionalChannelService.GetParentDeviceOf<ISubDeviceModel>(Model)?.DeviceConstraints?.Scenes?.ScenesPerSceneSet ?? 0;
				}
			});
		}

		private void LoadNumberOfUsedItems()
		{
			// A new Lazy discards the cached count, so the next read enumerates
			// SceneConfigurations again. The notification makes bindings and the add command's
			// CanExecute re-read it.
			numberOfUsedItems = new Lazy<int>(() => Model.SceneConfigurations.ToList().Count);
			RaisePropertyChanged(() => NumberOfUsedItems);
		}

		private void Save(object propertyName)
		{
			// Saves of properties other than Name just push the model with this log type and no
			// description.
			string actionLogType = "ChangedSwitchTime";
			string[] description = new string[] { };

			if ((string)propertyName == "Name")
			{
				if (CanUpdateName() == false)
				{
					return;
				}
				Name = Name.Trim();
				actionLogType = PropertyNameResolver.GetPropertyName(() => Properties.Resources.SceneSetRenamed);
				// The old entity name is captured before EntityName is overwritten, so the log
				// gets old then new.
				description = new string[] { Model.EntityName, Name };
				Model.EntityName = Name;
			}
			using (IFunctionalChannelService functionalChannelService = functionalChannelServiceFactory.Create(actionLogType, description))
			{
				functionalChannelService.UpdateModel(Model);
			}
		}

		private bool CanUpdateName()
		{
			// Any validation error on Name blocks the save.
			if (ErrorsContainer.GetErrors(() => Name).Any())
			{
				return false;
			}

			// The provider may replace InternalName. If it reports a change, the save is
			// abandoned; otherwise Name is raised so the view shows the checked value.
			InternalName = sceneSetNameProvider.CheckCustomName(InternalName, out var nameChanged);
			if (!nameChanged)
			{
				RaisePropertyChanged(() => Name);
			}

			return !nameChanged;
		}



		private void DeleteSceneSetting(object obj)
		{
			// The command parameter must be a SceneSettingViewModel; any other type makes the cast
			// throw InvalidCastException.
			var selectedSceneSetting = (SceneSettingViewModel)obj;

			using (IFunctionalChannelService functionalChannelService = functionalChannelServiceFactory.Create(PropertyNameResolver.GetPropertyName(() => Properties.Resources.SceneSettingHasBeenDeleted), selectedSceneSetting.Name))
			{
				// The setting is deleted through the parent model; the children update through the
				// synced collection.
				functionalChannelService.DeleteTimeOrSceneSetting(Model, selectedSceneSetting.Model);
			}
		}

		private void UpdateName()
		{
			// Old validation errors are cleared before both names are reset to the provider's
			// current display name, discarding any unsaved edit.
			ErrorsContainer.ClearErrors(() => Name);

			InternalName = sceneSetNameProvider.DisplayName;
			DisplayName = sceneSetNameProvider.DisplayName;
			RaisePropertyChanged(() => Name);
		}
	}
}
