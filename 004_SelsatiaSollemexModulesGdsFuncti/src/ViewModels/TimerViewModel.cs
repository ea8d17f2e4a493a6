/*
 * Backs one timer channel in the functional channels detail view. From the timer model it builds a
 * data point host and a timer configuration host, and it exposes commands to add, delete, rename,
 * save and move the timer to another device. Each change opens a short-lived channel service from
 * the factory, passing a resource property name and parameters for the success message, and
 * disposes the service when the operation ends. The timer's parent device is found lazily by
 * matching the model's parent physical device against the shared device list. A property observer
 * keeps Name, InternalName and DisplayName in step with the model's EntityName.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels.ConfigurationHost;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels.DataPointHost;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;
using Selsatia.Sollemex.Universal.Mvvm;
using GdsFunctionalChannelsResources = Selsatia.Sollemex.Modules.GdsFunctionalChannels.Properties.Resources;
using SollemexResources = Selsatia.Sollemex.Resources.Resources;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels
{
    /// <inheritdoc cref="FunctionalItemViewModelBase" /> <see cref="IViewModel" />
    public class TimerViewModel : FunctionalItemViewModelBase, IViewModel
    {
        private readonly IFunctionalChannelServiceFactory functionalChannelServiceFactory;
        private readonly Lazy<IFunctionalChannelsDeviceViewModelList> deviceViewModelList;
        private readonly Lazy<IAvailableChannels<ITimerModel>> availableChannels;
        /// <summary>
        /// Lazy, so the device lookup does not run until SelectedDevice is first read. By then the
        /// fields it uses, Model and functionalChannelServiceFactory, have been assigned.
        /// </summary>
        private Lazy<FunctionalItemDeviceViewModel> selectedDevice;

        public TimerViewModel(ITimerModel model, IFunctionalChannelServiceFactory channelServiceFactory, Lazy<IFunctionalChannelsDeviceViewModelList> deviceViewModelList, Func<ITimerModel, IFunctionalItemDataPointHost<ITimerModel>> createDatapointHost, Func<ITimerModel, IAvailableChannels<ITimerModel>> createAvailableChannel, Func<ICommand, Func<string>, Action, ICommandMessageDecorator> createCommandMessageDecorator, Func<ITimerModel, Func<IPhysicalDeviceModel>, IChangeRunsOnCommand<ITimerModel>> createChangeRunsOnCommand, IFocusSelectionBuffer focusSelectionBuffer, Func<IChannelModel, ITimerConfiguration, ITimerConfigurationHost> timerConfigurationHostCreator)
            : base(focusSelectionBuffer)
        {
            // Called before the factory and Model are set. This works only because the lambda
            // inside runs on the first read of SelectedDevice, not here.
            LoadSelectedDevice();
            this.deviceViewModelList = deviceViewModelList;
            DataPointHost = createDatapointHost(model);
            // The configuration host gets both the channel model and that model's own
            // TimerConfiguration object.
            TimerConfigurationHost = timerConfigurationHostCreator(model, model.TimerConfiguration);
            functionalChannelServiceFactory = channelServiceFactory;
            Model = model;
            UISortIndex = CalculateUiSortIndex(model);
            // CanExecute opens a fresh channel service on each query and asks whether
            // SelectedDevice still has a free timer channel. Reading SelectedDevice here can
            // trigger the lazy lookup. The decorator is given the NoChannelLeft text and an empty
            // action.
            AddCommand = createCommandMessageDecorator(new RelayCommand(CreateNewTimerChannel, obj => { using (var service = functionalChannelServiceFactory.Create()) { return service.HasFreeChannel<ITimerModel>(SelectedDevice.Model); } }), () => GdsFunctionalChannelsResources.NoChannelLeft, () => { });
            DeleteCommand = new RelayCommand(DeleteTimerChannel);
            // The device is passed as a lambda, so the command reads SelectedDevice when it runs,
            // not at construction.
            ChangeRunsOnCommand = createCommandMessageDecorator(
                createChangeRunsOnCommand(Model, () => SelectedDevice.Model),
                () => GdsFunctionalChannelsResources.NoChannelLeft,
                () => { });
            SaveCommand = new RelayCommand(SaveModel);
            // The available-channel list is built on its first access, not in the constructor.
            availableChannels = new Lazy<IAvailableChannels<ITimerModel>>(() => createAvailableChannel(model));

            // When the model's EntityName changes, UpdateName clears the name errors and copies
            // the new name into the name properties.
            var modelDisplayNameObserver = PropertyObserverFactory.CreateStatic(model, () => model.EntityName, c => UpdateName());
            modelDisplayNameObserver.Register(this);
            Id = model.Id;
            SetNameProperties();
            AddCommandString = SollemexResources.CreateTimer;

            // Renaming only sets the shared focus-and-selection trigger to this timer's Id.
            RenameCommand = new RelayCommand(obj => FocusAndSelectionTrigger.Id = Model.Id);
            SetAutomationId(model.LogicalName);
        }

        /// <summary>
        /// Get datapoints of a viewModel
        /// </summary>
        public IFunctionalItemDataPointHost<ITimerModel> DataPointHost { get; set; }

        /// <summary>
        /// Get the TimerConfigurationHost.
        /// </summary>
        /// <value>The TimerConfigurationHost.</value>
        public ITimerConfigurationHost TimerConfigurationHost { get; set; }

        /// <summary>
        /// Gets the SaveCommand.
        /// </summary>
        /// <value>The SaveCommand.</value>
        public RelayCommand SaveCommand { get; private set; }

        /// <summary>
        /// Gets the ChangeRunsOnCommand.
        /// </summary>
        public ICommand ChangeRunsOnCommand { get; private set; }

        /// <summary>
        /// Gets the devices list.
        /// </summary>
        public IObservableCollection<FunctionalItemDeviceViewModel> DevicesList => deviceViewModelList.Value;

        /// <inheritdoc />
        public ITimerModel Model { get; private set; }

        /// <inheritdoc />
        public IIdObject Id { get; private set; }

        /// <summary>
        /// Gets the FunctionalItemDeviceViewModel from which the current timer item gets its parameters from.
        /// </summary>
        /// <value>The SelectedDevice.</value>
        public FunctionalItemDeviceViewModel SelectedDevice => selectedDevice.Value;

        /// <summary>
        /// Gets the available timers.
        /// </summary>
        public IAvailableChannels<ITimerModel> AvailableTimerChannels => availableChannels.Value;

        /// <summary>
        /// Gets the UI sort index.
        /// This is the index that is used to sort the functional channels items in ui display.
        /// </summary>
        public string UISortIndex { get; }

        /// <inheritdoc />
        public T GetModel<T>()
            where T : class
        {
            // Returns null when the model does not implement T.
            return Model as T;
        }

        /// <inheritdoc />
        public override void UpdateDetailView()
        {
            // Refreshes the name first, then reloads the configuration host from the model.
            UpdateName();
            TimerConfigurationHost.UpdateFromModel();
        }

        private void LoadSelectedDevice()
        {
            // Asks a temporary channel service for the model's parent physical device, then
            // returns the first DevicesList entry with the same Id. The result is null when the
            // list has no match.
            this.selectedDevice = new Lazy<FunctionalItemDeviceViewModel>(() =>
            {
                using (var channelService = functionalChannelServiceFactory.Create())
                {
                    var parentDevice = channelService.GetParentDeviceOf<IPhysicalDeviceModel>(Model);
                    return DevicesList.FirstOrDefault(d => d.Model.Id.Equals(parentDevice.Id));
                }
            });
        }

        /// <summary>
        /// The command parameter is the name of the property being saved. For Name, the save is
        /// skipped while validation errors exist. Otherwise the trimmed name goes into the model
        /// and its configuration, and the message switches to TimerRenamed. For example, renaming
        /// "Timer 1" to " Hall " gives the parameters {"Timer 1", "Hall"}. Any other property saves
        /// with TimerWasSaved and the current Name.
        /// </summary>
        private void SaveModel(object propertyName)
        {
            var propertyBeingChangedName = propertyName as string;
            // Passes the resource property's name, not its text, as the operation description.
            var operationDescriptionOnSuccess = PropertyNameResolver.GetPropertyName(() => GdsFunctionalChannelsResources.TimerWasSaved);
            var operationOnSuccessParams = new[] { Name };
            if (propertyBeingChangedName == nameof(Name))
            {
                if (ErrorsContainer.GetErrors(() => Name).Any())
                {
                    return;
                }

                Name = Name.Trim();
                operationDescriptionOnSuccess = PropertyNameResolver.GetPropertyName(() => GdsFunctionalChannelsResources.TimerRenamed);
                // Model.EntityName is read before the next line overwrites it, so the first
                // parameter keeps the old name.
                operationOnSuccessParams = new string[] { Model.EntityName, Name };
                Model.EntityName = Name;
                if (Model.TimerConfiguration != null)
                {
                    // Keeps the configuration's name equal to the channel's EntityName when a
                    // configuration exists.
                    Model.TimerConfiguration.Name = Model.EntityName;
                }
            }

            // The success description and parameters chosen above go to the service that persists
            // the model.
            using (var channelService = functionalChannelServiceFactory.Create(operationDescriptionOnSuccess, operationOnSuccessParams))
            {
                channelService.UpdateModel(Model);
            }
        }

        /// <summary>
        /// The first free channel is looked up only so its EntityName can appear in the TimerAdded
        /// message. EnableChannel itself receives just the device.
        /// </summary>
        private void CreateNewTimerChannel(object obj)
        {
            using (var service = functionalChannelServiceFactory.Create())
            {
                IChannelModel firstFreeChannel = service.GetFirstFreeChannel<ITimerModel>(service.GetChannels<ITimerModel>(SelectedDevice.Model));

                // A second service is created while the outer one is still open; each service
                // carries its own message settings.
                using (var addService = functionalChannelServiceFactory.Create(PropertyNameResolver.GetPropertyName(() => GdsFunctionalChannelsResources.TimerAdded), firstFreeChannel.EntityName))
                {
                    addService.EnableChannel<ITimerModel>(SelectedDevice.Model);
                }
            }
        }

        private void DeleteTimerChannel(object obj)
        {
            // The message uses the current Name, read before the channel is disabled.
            using (var service = functionalChannelServiceFactory.Create(PropertyNameResolver.GetPropertyName(() => GdsFunctionalChannelsResources.TimerHasBeenDeleted), Name))
            {
                service.DisableChannel(Model);
            }
        }

        private void UpdateName()
        {
            // Clears the name errors first, so a name coming from the model is not blocked by
            // errors left from an earlier edit.
            ErrorsContainer.ClearErrors(() => Name);

            SetNameProperties();
            this.RaisePropertyChanged(() => this.Name);
        }

        private void SetNameProperties()
        {
            // Both names take the model's EntityName; there is no separate source for either one.
            InternalName = Model.EntityName;
            DisplayName = Model.EntityName;
        }
    }
}
