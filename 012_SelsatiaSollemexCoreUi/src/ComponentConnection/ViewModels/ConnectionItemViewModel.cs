/*
 * Serves as the base tree node for component connections, wrapping a service object (component,
 * sub-component, channel or other). It exposes the node's display name, icon, product type,
 * location, bus address and a sort key. The constructor gathers these in one pass and registers
 * observers so later icon and entity-name changes on component or channel models refresh the node.
 * Only channel models can be renamed: the rename command enters edit mode and stores the item's id
 * in the focus buffer, and the save command writes DisplayName to the entity and persists it
 * through a new repository. DisplayName validation combines an empty-name check with errors from
 * the channel's "DisplayName" string parameter, when present.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using System.Windows.Media;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.ComponentConnection;
using Selsatia.Sollemex.Core.Contracts.Icons;
using Selsatia.Sollemex.Core.Contracts.Location;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Items;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Prism.Events;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

namespace Selsatia.Sollemex.Core.Ui.ComponentConnection.ViewModels
{
    public abstract class ConnectionItemViewModel : ValidatableBindableBase, IConnectionItemViewModel, ITreeViewItem
    {
        private readonly IApplication applicationWrapper;

        private readonly IVisualizationIconResolver iconResolver;

        private readonly IEventAggregator eventAggregator;

        private readonly IComponentConnectionService componentConnectionService;

        private readonly IRepositoryFactory repositoryFactory;

        private readonly IFocusSelectionBuffer focusSelectionBuffer;

        private ILocationInfoHelper locationInfoHelper;

        /// <summary>
        /// Assigned as the last constructor step; until then it is null, which ValidateDisplayName
        /// tolerates through its null-conditional call.
        /// </summary>
        private readonly Func<string, IEnumerable<string>> nameValidation;

        public abstract bool IsSelectable { get; }

        public ConnectionItemViewModel(IServiceObject model, int treeLevel,
            IApplication applicationWrapper,
            IVisualizationIconResolver iconResolver,
            ISetCategoryAndTypeService setCategoryAndTypeService,
            IEventAggregator eventAggregator,
            IComponentConnectionService componentConnectionService,
            IRepositoryFactory repositoryFactory,
            IFocusSelectionBuffer focusSelectionBuffer,
            IParameterValueEvaluator parameterValueEvaluator,
            Func<IServiceObject, ILocationInfoHelper> locationInfoHelperCreator)
        {
            this.applicationWrapper = applicationWrapper;
            this.iconResolver = iconResolver;
            this.eventAggregator = eventAggregator;
            this.componentConnectionService = componentConnectionService;
            this.repositoryFactory = repositoryFactory;
            this.focusSelectionBuffer = focusSelectionBuffer;

            Model = model;
            TreeLevel = treeLevel;
            this.RenameCommand = new RelayCommand(
                param => this.ExecuteRename(), 
                param => this.CanRename());

            this.SaveNameCommand = new RelayCommand(
                param => this.ExecuteSaveName(), 
                param => this.CanSaveName());

            IsTreeItemExpanderExpanded = true;
            // Setting DisplayName here already triggers validation, but nameValidation is not yet
            // assigned, so only the empty-name check applies at this point.
            UpdateEntityName();
            UpdateIcon();
            // Only the type callback is used, to fill ProductName; the category result is
            // discarded.
            setCategoryAndTypeService.SetCategoryAndType(Model as IEntityModel, ignore => { }, type => ProductName=type, this);
            InitLocationInformation(locationInfoHelperCreator);
            // Set to true before GetBusAddressInfo runs, which switches it back off when the
            // service returns no address, so visibility follows whether an address exists.
            BusAddressVisibility = true;
            BusAddressInfo = GetBusAddressInfo();
            RegisterForChanges();
            SetSortValue();
            InitNameEditing();
            // Any later DisplayName change also runs the parameter-based check returned here.
            this.nameValidation = this.InitializeNameValidator(parameterValueEvaluator, model);
        }

        public string DisplayName
        {
            get { return Get<string>(); }
            set
            {
                Set(value);
                ValidateDisplayName();
            }
        }
        
        public IEnumerable<string> LocationNames { get; protected set; }

        public string ComponentLocation { get; protected set; }

        public string ProductName { get; protected set; }

        public string BusAddressInfo { get; protected set; }

        public bool BusAddressVisibility { get; protected set; }

        public DrawingBrush Icon
        {
            get { return Get<DrawingBrush>(); }
            set { Set(value); }
        }

        public bool ExpanderVisibility
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public int TreeLevel { get; protected set; }

        public string DescriptionProductName => Resources.Resources.ComponentConnectionInfoProductName;

        public string DescriptionLocation => Resources.Resources.ComponentConnectionInfoLocationName;

        public string DescriptionBusAddress => Resources.Resources.ComponentConnectionInfoBusAddress;

        public bool IsTreeItemExpanderExpanded { get; set; }

        public bool IsTreeItemSelected { get; set; }

        public IServiceObject Model { get; protected set; }

        public string SortValue { get; private set; }

        public ICommand RenameCommand { get; }

        public ICommand SaveNameCommand { get; }

        public bool IsNameEditable { get; private set; }

        public bool IsNameEditing
        {
            get { return Get<bool>(); }
            protected set { Set(value); }
        }

        /// <summary>
        /// Publishes the message through the event aggregator; if GetEvent returns null, nothing is
        /// published.
        /// </summary>
        public void SetTopMessage(string message, InfoMessageEventLevel errorAvailable = InfoMessageEventLevel.Information)
        {
            this.eventAggregator.GetEvent<SetInfoMessageEvent>()?.Publish(new SetInfoMessageEventArgs(message, errorAvailable));
        }

        private string GetBusAddressInfo()
        {
            var busAddressInfo = componentConnectionService.GetBusAddressInfo(Model);

            if (busAddressInfo == null)
            {
                BusAddressVisibility = false;
            }

            return busAddressInfo;
        }

        private void RegisterForChanges()
        {
            // The two type checks are independent, so a model implementing both interfaces gets
            // observers from each block.
            var smModel = Model as IComponentModelBase;
            if (smModel != null)
            {
                PropertyObserverFactory.CreateStatic(smModel, () => smModel.IconId, _ => UpdateIcon(), false)
                    .Register(this);
                PropertyObserverFactory.CreateStatic(smModel, () => smModel.EntityName, 
                    ignore => UpdateEntityName(), false)
                    .Register(this);
            }
            var channelModel = Model as IChannelModel;
            if (channelModel != null)
            {
                PropertyObserverFactory.CreateStatic(channelModel, () => channelModel.IconId, _ => UpdateIcon(), false)
                    .Register(this);
                PropertyObserverFactory.CreateStatic(channelModel, () => channelModel.EntityName,
                    ignore => UpdateEntityName(), false)
                    .Register(this);
            }
        }

        /// <summary>
        /// Device componentConnectionViewModel is showning it's own name (EntityName+" - "+busAddress). This options is giving the entity name only (without bus address)
        /// </summary>
        /// <param name="model">model</param>
        /// <returns>name of the given model</returns>
        private string GetEntityName(IServiceObject model)
        {
            // Models that are not IEntityModel give null, which ValidateDisplayName then reports
            // as an empty name.
            return (model as IEntityModel)?.EntityName;
        }

        /// <summary>
        /// Returns the icon corresponting to the model type.
        /// </summary>
        /// <param name="model">model</param>
        /// <returns>icon or todo</returns>
        private DrawingBrush GetIconAsDrawingBrush(IServiceObject model)
        {
            // Models without a visualization host fall back to the "SelsatiaIconTodo" resource.
            var host = model as IVisualizationElementHostModel;
            return applicationWrapper.TryFindResource<DrawingBrush>(host != null
                ? iconResolver.GetIconResourceKey(host.IconId)
                : "SelsatiaIconTodo");
        }

        /// <summary>
        /// Updates the icon. Used by VisualizationIconId and IconId bindings.
        /// </summary>
        private void UpdateIcon()
        {
            Icon = GetIconAsDrawingBrush(Model);
        }

        private void UpdateEntityName()
        {
            DisplayName = GetEntityName(Model);
        }

        /// <summary>
        /// Creates a string representing the sort key for the item.
        /// </summary>
        private void SetSortValue()
        {
            // The leading digit groups items, when compared as strings, as components (1),
            // sub-components (2), channels (3), then others (4). The channel check comes first.
            // For example, UiSortIndex 42 on a channel named "Out" gives "3-Channel:000042-Out",
            // and the six-digit padding puts 42 before 100. Component names pass through
            // NumericSortingHelper.PatchText with 5.
            SortValue =
                Model is IChannelModel
                    ? $"3-Channel:{((IChannelModel)Model).UiSortIndex:D6}-{((IChannelModel)Model).EntityName}"
                    : (Model is ISubComponentModel
                        ? "2-SubComponent:" + ((ISubComponentModel)Model).SmartIndex
                        : (Model is IComponentModel
                            ? "1-Component:" + NumericSortingHelper.PatchText(((IComponentModel)Model).EntityName, 5)
                            : "4-Other:" + Model.Id.Id));
        }

        private void InitNameEditing()
        {
            // Only channel models become editable; every other model keeps IsNameEditable false,
            // which disables both commands.
            if (Model is IChannelModel)
            {
                this.IsNameEditable = true;
            }
        }

        private bool CanRename()
        {
            return this.IsNameEditable;
        }

        private void ExecuteRename()
        {
            if (this.IsNameEditable)
            {
                this.IsNameEditing = true;
                // Stores the edited item's id in the shared focus buffer.
                this.focusSelectionBuffer.Id = this.Model.Id;
            }
        }

        private bool CanSaveName()
        {
            // Saving stays disabled while this view model holds any validation error, including
            // errors on properties other than DisplayName.
            return this.IsNameEditable && !this.ErrorsContainer.HasErrors;
        }

        private void ExecuteSaveName()
        {
            if (this.IsNameEditable)
            {
                // The repository is opened even when Model is not an IEntityModel; then nothing is
                // saved, but edit mode still ends below.
                using (var repository = this.repositoryFactory.CreateRepository())
                {
                    if (this.Model is IEntityModel entityModel)
                    {
                        entityModel.EntityName = this.DisplayName;
                        repository.UpdateAndSave(entityModel);
                    }
                }

                this.IsNameEditing = false;
            }
        }

        private Func<string, IEnumerable<string>> InitializeNameValidator(IParameterValueEvaluator parameterValueEvaluator, IServiceObject model)
        {
            // SingleOrDefault throws if a channel has more than one parameter keyed "DisplayName".
            // Non-channel models, channels without that parameter, and non-string parameters fall
            // through to a validator that reports no errors.
            IGenericParameterModel parameter = (model as IChannelModel)?.Parameters?.SingleOrDefault(p => p.Key.Equals("DisplayName"));

            if (parameter is IGenericParameterStringModel genericParameterModel)
            {
                return value => parameterValueEvaluator.EvaluateErrors(genericParameterModel, value);
            }

            return s => new string[0];
        }

        private void ValidateDisplayName()
        {
            ErrorsContainer.ClearErrors(() => DisplayName);

            // The parameter check below still runs when the name is empty, and its errors are set
            // on the same property after the empty-name message.
            if (string.IsNullOrWhiteSpace(this.DisplayName))
            {
                ErrorsContainer.SetErrors(() => DisplayName, new[] { Resources.Resources.ChannelNameValidationNameEmpty });
            }

            // A missing validator or a null result both become an empty array, so no errors are
            // added.
            string[] errorMessage = this.nameValidation?.Invoke(this.DisplayName)?.ToArray() ?? new string[0];
            if (errorMessage.Any())
            {
                this.ErrorsContainer.SetErrors(() => this.DisplayName, errorMessage);
            }
        }

        private void InitLocationInformation(Func<IServiceObject, ILocationInfoHelper> locationInfoHelperCreator)
        {
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                // A model that is not a component uses the parent component found through the
                // repository; if the creator returns null, ComponentLocation and LocationNames
                // stay null.
                var component = Model as IComponentModel ?? repository.GetParent<IComponentModel>(Model);
                locationInfoHelper = locationInfoHelperCreator(component);
                ComponentLocation = locationInfoHelper?.OwnLocation;
                LocationNames = locationInfoHelper?.ParentLocations;
            }
        }
    }
}
