/*
 * Provides the view model for one slot row in a slot table. It lists the slot's operations, tracks
 * which one is selected, shows the consumers connected to it and manages an optional sensor
 * visualization with an editable name. The selected operation is stored as the value of a string
 * parameter. Observers on that parameter, on the slot's Enabled flag, on the consumer collection
 * and on the created visualizations keep the derived state in step. Changes made by the user go
 * out through the slot connection service. The constructor must first build the operations list,
 * then resolve the selection, then load the consumers, because each step reads the state set by
 * the one before.
 */
namespace Selsatia.Sollemex.Core.Ui.Components.Slots
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Channel;
    using Selsatia.Sollemex.Core.Contracts.Package;
    using Selsatia.Sollemex.Core.Contracts.Parameter;
    using Selsatia.Sollemex.Core.Contracts.Components;
    using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
    using Selsatia.Sollemex.Core.Contracts.Validation;
    using Selsatia.Sollemex.Core.Ui.ChannelviewSelection;
    using Selsatia.Sollemex.Modules.SyriTro.Contracts.Mapping;
    using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;
    using Selsatia.Sollemex.Resources;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Extensions;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Logging;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;
    using IViewController = Selsatia.Sollemex.Core.Contracts.IViewController;

    /// <summary>
    /// View model for one slot row. The parameter value, the operation view models and the consumer
    /// collection are kept consistent through observers registered during construction.
    /// </summary>
    public class SlotTableItemViewModel : SlotItemViewModel, ISlotTableItemViewModel, IAsyncConstructor
    {
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(SlotTableItemViewModel));

        /// <summary>
        /// Name of the parameter set that holds the slot's selection parameter; GetParameter
        /// combines it with SlotModel.ParameterKey.
        /// </summary>
        private readonly string parameterSetKey;
        private readonly ISlotTableViewModelFactory slotTableViewModelFactory;
        private readonly ISlotConnectionService slotConnectionService;
        private readonly Func<ISlotConnectableChannel, ISlotTableConsumerViewModel> slotTableConsumerViewModelCreator;
        private readonly IChannelviewSelectionControlFactory channelviewSelectionControlFactory;
        private readonly IViewController viewController;
        private readonly ISlotParameterConfigurationContext slotParameterConfigurationContext;
        private readonly IDualTecInformationService dualTecInformationService;
        private readonly ISensorVisualizationService sensorVisualizationService;
        private readonly IPropertyValidator nameValidator;

        /// <summary>
        /// Separate listener host for the parameter observer, so InitSelectedOperation can dispose
        /// and replace just that observer without touching those registered on this instance.
        /// </summary>
        private readonly IWeakEventListenerHost weakEventListenerHostOperations = new WeakEventListenerHost();

        /// <summary>
        /// The channelview whose EntityName is currently observed; it is compared by reference so a
        /// new observer is registered only when the first visualization changes.
        /// </summary>
        private IChannelviewModel sensorVisualizationEntity;
        /// <summary>
        /// Created in InitConsumerSelection; the control is built on first access to
        /// ChannelviewSelectionViewElement.
        /// </summary>
        private Lazy<IChannelviewSelectionControl> channelviewSelectionViewElement;
        /// <summary>
        /// The operation last synchronized from the parameter value, as opposed to
        /// SelectedOperation, which the UI may change before the update command runs.
        /// </summary>
        private ISlotTableOperationItemViewModel currentSelectedOperation;

        public SlotTableItemViewModel(
            ISlotHostModel slotHostModel,
            ISlotModelBase slotModel,
            ISlotTableViewModelFactory slotTableViewModelFactory,
            ISlotConnectionService slotConnectionService,
            Func<ISlotConnectableChannel, ISlotTableConsumerViewModel> slotTableConsumerViewModelCreator,
            IChannelviewSelectionControlFactory channelviewSelectionControlFactory,
            ILocalizationService localizationService,
            IViewController viewController,
            ISlotParameterConfigurationContext slotParameterConfigurationContext,
            IDualTecInformationService dualTecInformationService,
            ISensorVisualizationService sensorVisualizationService,
            IPropertyValidator nameValidator,
            IRepositoryFactory repositoryFactory)
            : base(slotHostModel, slotModel, localizationService, repositoryFactory)
        {
            // SlotHostModel comes from the base constructor, so it is already set at this point.
            this.parameterSetKey = this.SlotHostModel.SlotDefinitions.ParameterSetName;
            this.slotTableViewModelFactory = slotTableViewModelFactory;
            this.slotConnectionService = slotConnectionService;
            this.slotTableConsumerViewModelCreator = slotTableConsumerViewModelCreator;
            this.channelviewSelectionControlFactory = channelviewSelectionControlFactory;
            this.viewController = viewController;
            this.slotParameterConfigurationContext = slotParameterConfigurationContext;
            this.dualTecInformationService = dualTecInformationService;
            this.sensorVisualizationService = sensorVisualizationService;
            this.nameValidator = nameValidator;
            // Parameter configuration can open only when consumers are connected or a
            // visualization exists; UpdateParameterConfiguration re-raises this check when either
            // changes.
            this.ShowParameterConfiguration = new RelayCommand(
                param => this.OpenParameterConfiguration(),
                _ => this.CanOpenParameterConfiguration());
            this.ResetSlotCommand = new RelayCommand(param => this.ResetSlot());
            this.UpdateOperationSelectionCommand = new RelayCommand(
                param => this.UpdateSelectedOperation(),
                this.CanUpdateSelectedOperation);
            this.SaveCreateFunctionCommand = new RelayCommand(param => this.SaveCreateFunction());
            this.UpdateItemNameCommand = new RelayCommand(param => this.UpdateItemName(), _ => this.CanExecuteUpdateName());

            // Operations must be built and the current selection resolved before consumers are
            // loaded, since InitCurrentConnectedConsumer reads SelectedOperation.
            this.InitializeOperations();

            // InitializeConsumer also creates the lazy selection control, which Dispose reads, so
            // construction must reach this call.
            this.InitializeConsumer();
            // When the slot's Enabled flag changes, visibility follows it and the selection is
            // resolved again from the parameter.
            PropertyObserverFactory.CreateStatic(this.SlotModel, () => this.SlotModel.Enabled, this.OnEnabled).Register(this);

            // Evaluated last because it depends on the selected operation, the consumer count and
            // IsVisuFunctionCreated, all set by the steps above.
            this.ShowCreateVisuCheckbox = this.ShouldShowCreateVisuCheckbox();
            this.IsVisible = this.SlotModel.Enabled;
        }

        public ISlotTableOperationItemViewModel SelectedOperation
        {
            get => this.Get<ISlotTableOperationItemViewModel>();
            set => this.Set(value);
        }

        public IEnumerable<ISlotTableOperationItemViewModel> AvailableOperations { get; private set; }

        public IObservableCollection<ISlotTableConsumerViewModel> SelectedConsumer
        {
            get => this.Get<IObservableCollection<ISlotTableConsumerViewModel>>();
            private set => this.Set(value);
        }

        public bool ShowCreateVisuCheckbox
        {
            get => this.Get<bool>();
            private set => this.Set(value);
        }

        /// <summary>
        /// The name can only be edited once a visualization exists, so the IsVisuFunctionCreated
        /// setter also raises this property.
        /// </summary>
        public bool IsNameEditable => this.IsVisuFunctionCreated;

        public string ParameterConfigurationToolTipText
        {
            get
            {
                // A null consumer collection counts as empty, so the hint text appears until a
                // consumer is connected or a visualization exists.
                if (!(this.SelectedConsumer?.Any() ?? false) && !this.IsVisuFunctionCreated)
                {
                    return Resources.SlotTableItemNoParameterConfigurationToolTipText;
                }

                return Resources.SlotTableItemShowParameterConfigurationToolTipText;
            }
        }

        /// <summary>
        /// Every assignment, including those from the visualization's EntityName observer, re-runs
        /// validation. This updates the errors that gate UpdateItemNameCommand.
        /// </summary>
        public string EditableName
        {
            get => this.Get<string>();
            set
            {
                this.Set(value);
                this.ValidateEntityName(value);
            }
        }

        public bool IsVisuFunctionCreated
        {
            get => this.Get<bool>();
            set
            {
                this.Set(value);
                this.RaisePropertyChanged(nameof(this.IsNameEditable));
            }
        }

        public ICommand ShowParameterConfiguration { get; }
        public ICommand ResetSlotCommand { get; }
        public ICommand SaveCreateFunctionCommand { get; }
        public ICommand UpdateOperationSelectionCommand { get; }
        public ICommand UpdateItemNameCommand { get; }

        public IChannelviewSelectionControl ChannelviewSelectionViewElement => this.channelviewSelectionViewElement.Value;

        /// <inheritdoc />
        public override void Dispose()
        {
            base.Dispose();

            // Checking IsValueCreated avoids building the control only to dispose it.
            if (this.channelviewSelectionViewElement.IsValueCreated)
            {
                this.channelviewSelectionViewElement.Value.Dispose();
            }
        }

        private void OnEnabled(ISlotModelBase obj)
        {
            this.IsVisible = this.SlotModel.Enabled;
            this.SetCurrentSelectedSlotOperation();
        }

        /// <summary>
        /// Returns true whenever a visualization already exists, so the checkbox stays visible for
        /// unticking. Otherwise the current operation needs a CreateFunction. The first sensor
        /// mapping must then be MultipurposeInput, or Input with at least two consumers. For
        /// example, Input with one consumer gives false, Input with two gives true, and
        /// MultipurposeInput with zero consumers gives true.
        /// </summary>
        private bool ShouldShowCreateVisuCheckbox()
        {
            if (!this.IsVisuFunctionCreated)
            {
                var currentSelectedOperation = this.GetCurrentSelectedOperation();

                if (currentSelectedOperation?.CreateFunction == null)
                {
                    return false;
                }

                var amountOfConnectedConsumer = this.SelectedConsumer?.Count() ?? 0;
                return (amountOfConnectedConsumer >= 2 && this.IsSpecificSensor(DualTecChannelClassification.Input))
                       || this.IsSpecificSensor(DualTecChannelClassification.MultipurposeInput);
            }

            return true;
        }

        /// <summary>
        /// Compares only the first sensor mapping of the connected channel. It assumes a current
        /// operation exists, because it reads its Id without a null check, which is why
        /// ShouldShowCreateVisuCheckbox checks for null first. A missing channel or null mappings
        /// yields false.
        /// </summary>
        private bool IsSpecificSensor(DualTecChannelClassification dualTecChannelClassification)
        {
            var currentConnectedChannel = this.slotConnectionService
                .GetChannelOfSelectedId(this.SlotHostModel, this.GetCurrentSelectedOperation().Id);

            if (currentConnectedChannel != null)
            {
                var sensorMappings = this.dualTecInformationService.GetSensorMappings(currentConnectedChannel);
                if (sensorMappings == null)
                {
                    return false;
                }

                return sensorMappings.FirstOrDefault()?.SensorChannelClassification == dualTecChannelClassification;
            }

            return false;
        }

        private bool CanOpenParameterConfiguration()
        {
            return (this.SelectedConsumer?.Any() ?? false) || this.IsVisuFunctionCreated;
        }

        /// <summary>
        /// The shared configuration context is updated with this slot before the window is shown,
        /// so the window sees the right host and slot.
        /// </summary>
        private void OpenParameterConfiguration()
        {
            this.slotParameterConfigurationContext.UpdateContext(this.SlotHostModel, this.SlotModel);
            this.viewController.ShowSlotParameterWindow();
        }

        private void ResetSlot()
        {
            this.slotConnectionService.ResetSlotConfiguration(this.SlotHostModel, this.SlotModel, this.Name);
        }

        /// <summary>
        /// Enabled only while the UI selection differs by reference from the last synchronized
        /// operation. This works because AvailableOperations holds a single materialized set of
        /// view models.
        /// </summary>
        private bool CanUpdateSelectedOperation(object args)
        {
            return this.SelectedOperation != this.currentSelectedOperation;
        }

        /// <summary>
        /// A null selection is ignored. After the service stores the new id and display name, the
        /// checkbox visibility is recomputed for the newly chosen operation.
        /// </summary>
        private void UpdateSelectedOperation()
        {
            if (this.SelectedOperation != null)
            {
                this.slotConnectionService.UpdateSelectedOperationId(
                    this.SlotHostModel,
                    this.SlotModel,
                    this.Name,
                    this.SelectedOperation.Id,
                    this.SelectedOperation.DisplayName);
                this.ShowCreateVisuCheckbox = this.ShouldShowCreateVisuCheckbox();
            }
        }

        /// <summary>
        /// Pulls the current visualizations once, so IsVisuFunctionCreated and EditableName are set
        /// without waiting for a collection change. It reads the current operation's Id without a
        /// null check.
        /// </summary>
        private void SetupCreateVisuFunctions()
        {
            var currentConnectedChannel =
                this.slotConnectionService.GetChannelOfSelectedId(this.SlotHostModel, this.GetCurrentSelectedOperation().Id);

            if (currentConnectedChannel != null)
            {
                this.SensorVisualizationsChanged(
                    this.sensorVisualizationService.GetSensorVisualizations(currentConnectedChannel).ToArray());
            }
        }

        /// <summary>
        /// The IsVisuFunctionCreated flag decides the action. When it is set, a visualization is
        /// created for the current operation; when it is cleared, the existing one is deleted. With
        /// no current operation, nothing is changed and only a debug message is logged.
        /// </summary>
        private void SaveCreateFunction()
        {
            var id = this.GetCurrentSelectedOperation()?.Id;
            if (id != null)
            {
                if (this.IsVisuFunctionCreated)
                {
                    this.slotConnectionService.CreateVisualization(this.SlotHostModel, this.SlotModel, id);
                }
                else
                {
                    this.slotConnectionService.DeleteVisualization(this.SlotHostModel, id);
                }
            }
            else
            {
                Log.Debug($"There is no current selected operation for '{this.SlotHostModel.EntityName}/{this.SlotModel.Name}'.\nSave create function was skipped.");
            }
        }

        /// <summary>
        /// Old errors are cleared first so a corrected name re-enables the update command. The
        /// validator gets an empty list, so only the name itself is checked. Any failure is
        /// reported with the NameEmpty text.
        /// </summary>
        private void ValidateEntityName(string newName)
        {
            this.ErrorsContainer.ClearErrors(() => this.EditableName);

            var isValid = this.nameValidator.Validate(new List<string>(), newName);
            if (!isValid)
            {
                this.ErrorsContainer.SetErrors(() => this.EditableName, new[] { Resources.NameEmpty });
            }
        }

        private bool CanExecuteUpdateName()
        {
            return !this.ErrorsContainer.GetErrors(() => this.EditableName).Any();
        }

        /// <summary>
        /// The name is trimmed before it is sent, so leading and trailing spaces are never stored.
        /// </summary>
        private void UpdateItemName()
        {
            this.slotConnectionService.UpdateVisualizationName(
                this.SlotHostModel,
                this.GetCurrentSelectedOperation().Id,
                this.EditableName.Trim());
        }

        /// <summary>
        /// Lazy sequence that calls the factory once per channel returned by the service, each time
        /// it is enumerated.
        /// </summary>
        private IEnumerable<ISlotTableOperationItemViewModel> GetOperations()
        {
            var operations = this.slotConnectionService.GetChannelsForSlot(this.SlotHostModel, this.SlotModel);
            foreach (var operation in operations)
            {
                yield return this.slotTableViewModelFactory.CreateSlotTableOperation(operation, this.SlotHostModel, this.SlotModel);
            }
        }

        private void InitSlotOperations()
        {
            // Materialized once so the same view model instances are reused. SelectedOperation and
            // the reference check in CanUpdateSelectedOperation rely on this.
            this.AvailableOperations = this.GetOperations().ToList();
        }

        private void SetCurrentSelectedSlotOperation()
        {
            var currentSelectedSlotChannel = this.GetCurrentSelectedOperation();
            this.SetCorrespondingOperationViewModel(currentSelectedSlotChannel);
        }

        /// <summary>
        /// If the parameter names a channel with no matching view model, SelectedOperation is left
        /// as it was. In every case the last-synchronized field is aligned with SelectedOperation,
        /// which disables the update command until the UI selection changes.
        /// </summary>
        private void SetCorrespondingOperationViewModel(ISlotChannelModel currentSelectedOperation)
        {
            if (currentSelectedOperation != null)
            {
                var operationViewModel = this.GetOperationViewModel(currentSelectedOperation);

                if (operationViewModel != null)
                {
                    this.SelectedOperation = operationViewModel;
                    this.InitCurrentConnectedConsumer();
                }
            }
            else
            {
                this.SelectedOperation = null;
            }

            this.currentSelectedOperation = this.SelectedOperation;
        }

        private ISlotTableOperationItemViewModel GetOperationViewModel(ISlotChannelModel currentSelectedOperation)
        {
            // Matches on Id, since the channel model and the operation view model are different
            // objects.
            return this.AvailableOperations.FirstOrDefault(operation => currentSelectedOperation.Id.Equals(operation.Id));
        }

        /// <summary>
        /// The previous observer is disposed first, so repeated calls from the constructor and
        /// SetupObserving leave exactly one observer on the parameter's Value.
        /// </summary>
        private void InitSelectedOperation()
        {
            var parameter = this.GetParameter();
            this.weakEventListenerHostOperations.WeakEventListenerCollection.DisposeItemsAndClear();

            PropertyObserverFactory.CreateStatic(
                    parameter,
                    "Value",
                    (IParameterStringModel source) => { this.SetCurrentSelectedSlotOperation(); })
                .Register(this.weakEventListenerHostOperations);
        }

        private ISlotChannelModel GetCurrentSelectedOperation()
        {
            // GetParameter throws instead of returning null, so the null check here only covers a
            // parameter whose Value is null. SingleOrDefault returns null when no channel has that
            // id and throws if several share it.
            var parameterValue = this.GetParameter()?.Value;
            if (parameterValue != null)
            {
                return this.slotConnectionService
                    .GetChannelsForSlot(this.SlotHostModel, this.SlotModel)
                    ?.SingleOrDefault(slotChannel => slotChannel.Id.Equals(parameterValue));
            }

            Log.Debug($"Can not find matching parameter for slot. Component {this.SlotHostModel.LogicalName} slot {this.SlotModel.Id}");

            return null;
        }

        /// <summary>
        /// Does nothing without a selected operation or when the service returns no consumers,
        /// leaving SelectedConsumer unchanged.
        /// </summary>
        private void InitCurrentConnectedConsumer()
        {
            if (this.SelectedOperation != null)
            {
                var currentConnectedConsumer = this.slotConnectionService.GetConnectedConsumer(
                        this.SlotHostModel,
                        this.SelectedOperation.Id,
                        out var ignorePredicate);


                if (currentConnectedConsumer != null)
                {
                    // Consumers matched by the ignore predicate returned by the service are
                    // filtered out. Each remaining channel gets a view model from the creator
                    // function, and view models are paired with channels by Id.
                    var consumerCollection =
                        SyncedViewModelCollection<ISlotConnectableChannel, ISlotTableConsumerViewModel>.Create(
                            new SelsatiaPropertyFilteredObservableCollection<ISlotConnectableChannel>(
                                ssc => !ignorePredicate(ssc),
                                currentConnectedConsumer),
                            this.slotTableConsumerViewModelCreator,
                            (viewModel, model) => !ignorePredicate(model) &&
                                                  model.Id.Equals(viewModel.SlotConnectableChannel.Id));

                    // The consumer collection must be assigned before SetupObserving, which
                    // observes SelectedConsumer.
                    this.SelectedConsumer = consumerCollection;
                    this.SetupObserving();
                    this.SetupCreateVisuFunctions();
                }
            }
        }

        /// <summary>
        /// Re-creates the parameter observer, then watches the consumer collection and the
        /// visualization collection of the connected channel. It reads the current operation's Id
        /// without a null check. A change to either collection refreshes the checkbox visibility
        /// and the parameter configuration state.
        /// </summary>
        private void SetupObserving()
        {
            this.InitSelectedOperation();

            new CollectionObserverFactory()
                .Observe(this.SelectedConsumer)
                .OnChangeDo(_ => this.SelectedConsumerChanged())
                .Register(this);

            var currentConnectedChannel = this.slotConnectionService.GetChannelOfSelectedId(
                this.SlotHostModel,
                this.GetCurrentSelectedOperation().Id);
            if (currentConnectedChannel != null)
            {
                var createdChannelviews = this.sensorVisualizationService.GetSensorVisualizations(currentConnectedChannel);

                if (createdChannelviews != null)
                {
                    new CollectionObserverFactory()
                        .Observe(createdChannelviews)
                        .OnChangeDo(_ => this.SensorVisualizationsChanged(createdChannelviews.ToArray()))
                        .Register(this);
                    // Sets the flag immediately from the current contents, since the observer only
                    // reacts to later changes.
                    this.IsVisuFunctionCreated = createdChannelviews.Any();
                }
            }
        }

        private void SelectedConsumerChanged()
        {
            this.ShowCreateVisuCheckbox = this.ShouldShowCreateVisuCheckbox();
            this.UpdateParameterConfiguration();
        }

        /// <summary>
        /// The array is a snapshot taken when a change is reported. Only the first visualization
        /// drives EditableName, so only its EntityName is observed.
        /// </summary>
        private void SensorVisualizationsChanged(IChannelviewModel[] createdChannelviews)
        {
            this.IsVisuFunctionCreated = createdChannelviews.Any();
            var channelviewModel = createdChannelviews.FirstOrDefault();

            if (channelviewModel != null && this.sensorVisualizationEntity != channelviewModel)
            {
                this.sensorVisualizationEntity = channelviewModel;

                PropertyObserverFactory.CreateStatic(
                        channelviewModel,
                        () => channelviewModel.EntityName,
                        _ => { this.EditableName = channelviewModel.EntityName; },
                        true)
                    .Register(this);
            }

            // Both derived values depend on IsVisuFunctionCreated, which may have just changed.
            this.ShowCreateVisuCheckbox = this.ShouldShowCreateVisuCheckbox();
            this.UpdateParameterConfiguration();
        }

        /// <summary>
        /// The command's CanExecute and the tooltip text depend on the same two inputs, so both are
        /// refreshed together.
        /// </summary>
        private void UpdateParameterConfiguration()
        {
            ((RelayCommand)this.ShowParameterConfiguration).RaiseCanExecuteChanged();
            this.RaisePropertyChanged(nameof(this.ParameterConfigurationToolTipText));
        }

        private void InitConsumerSelection()
        {
            this.channelviewSelectionViewElement = new Lazy<IChannelviewSelectionControl>(
                () => this.channelviewSelectionControlFactory.CreateChannelviewSelectionControl(
                    this.SlotHostModel,
                    this.SlotModel));
        }

        private IParameterStringModel GetParameter()
        {
            // Throws, rather than returning null, when the parameter set or key is missing or the
            // parameter is not a string parameter.
            if (this.SlotHostModel.ParameterSetsModel[this.parameterSetKey]?[this.SlotModel.ParameterKey] is IParameterStringModel parameter)
            {
                return parameter;
            }

            throw new ArgumentNullException(
                $"Parameter '{this.parameterSetKey}'/'{this.SlotModel?.ParameterKey}' must be a string parameter.");
        }

        private void InitializeOperations()
        {
            // This order matters: the operations list must exist before the selection is resolved
            // against it, and the parameter observer is in place before that first resolution.
            this.InitSlotOperations();
            this.InitSelectedOperation();
            this.SetCurrentSelectedSlotOperation();
        }

        private void InitializeConsumer()
        {
            // SetCurrentSelectedSlotOperation may already have loaded the consumers. Calling this
            // again rebuilds the consumer collection for the same selection.
            this.InitCurrentConnectedConsumer();
            this.InitConsumerSelection();
            this.UpdateParameterConfiguration();
        }
    }
}
