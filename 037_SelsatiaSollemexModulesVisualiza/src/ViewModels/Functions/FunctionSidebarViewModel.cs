/*
 * Backs the sidebar for one function model. It copies the model's name, logical name, icon, trade
 * and channel into bindable properties, validates edits, and writes accepted changes back through
 * commands that call the function or trade service. The constructor sets up the commands and
 * fields, then registers observers that refresh these properties when the model or its trades
 * change. After that it builds the channel list, datapoint views, parameter view models, header,
 * category/type and help path. The fields currentSelectedTrade and currentSelectedChannel hold the
 * values last read from the model, so the save commands are enabled only when the user's selection
 * differs from them.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Core.Ui.User.Visualization;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Channels;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.FeatureToggles;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Modules.Visualization.Properties;
using log4net;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Navigation;

namespace Selsatia.Sollemex.Modules.Visualization.ViewModels.Functions
{
    /// <summary>
    /// Bindable properties are stored through the base class's Get/Set, and validation errors go
    /// into ErrorsContainer, which the CanExecute checks read back.
    /// </summary>
    public class FunctionSidebarViewModel: ValidatableBindableBase, IFunctionSidebarViewModel
    {
        /// <summary>
        /// Shared by every instance; GetPropertyWithLogging hands it to the warning callbacks when
        /// a localization step comes back empty.
        /// </summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(FunctionSidebarViewModel));
        private readonly IPropertyValidator nameValidator;
        private readonly IVisualizationElementsCollection visualizationElementsCollection;
        private readonly ITradeService tradeService;
        private readonly Func<ITradeModel, ITradeDisplayViewModel> createTradeViewModel;
        private readonly Func<IDatapointviewModel, IFunctionModel, IDatapointviewViewModel> createDatapointviewViewModel;
        private readonly IViewModelCollectionFactory<IChannelModel, IChannelAssignmentViewModel> channelViewModelCollectionFactory;
        /// <summary>
        /// Built on first access to VisualizationElements, and an ascending sort on Text is added
        /// to the collection's default view at that point.
        /// </summary>
        private readonly Lazy<ICollection<IVisualizationElement>> visualizationItems;
        private readonly Func<string, int, bool, IChannelAssignmentNonModelViewModel> channelAssignmentViewModelCreator;
        private readonly Func<Predicate<IChannelModel>, IObservableChannelCollectionByPredicate> availableChannelCollectionCreator;
        private readonly INavigationHistory navigationHistory;
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly INavigationRequestPerformer navigationRequestPerformer;
        /// <summary>
        /// Created from the model only when VisibilityViewModel is first read.
        /// </summary>
        private readonly Lazy<IFunctionUsersListViewModel> visibilityViewModel;
        /// <summary>
        /// The factory runs on first access, which is normally the TradeChanged call in the
        /// constructor, and it also sets SelectedTrade.
        /// </summary>
        private readonly Lazy<IEnumerable<ITradeDisplayViewModel>> availableTrades;


        /// <summary>
        /// The channel view model last taken from the model; ChangeChannelCommand compares
        /// SelectedChannel with it by reference.
        /// </summary>
        private IChannelAssignmentViewModel currentSelectedChannel;
        /// <summary>
        /// The trade view model last taken from the model; SaveTradeCommand is enabled only while
        /// SelectedTrade's model differs from this one's.
        /// </summary>
        private ITradeDisplayViewModel currentSelectedTrade;

        public ICollection<IParameterViewModel> ParameterViewModels { get; }

        public bool ShowParameters
        {
            get
            {
                // The parameter factory may return null, and in that case the section is hidden.
                // It is also hidden when none of the parameters is Visible.
                ICollection<IParameterViewModel> parameterViewModels = ParameterViewModels;
                if (parameterViewModels == null)
                    return false;
                return parameterViewModels.Any(param => param.Visibility == Visibility.Visible);
            }
        }

        public string SideBarHelpPath
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// Reads SideBarHelpPath, which SetSidebarHelp keeps in step with the help provider.
        /// </summary>
        public bool HasSideBarHelp => !string.IsNullOrEmpty(SideBarHelpPath);

        /// <summary>
        /// The data assignment is filtered only for SyriTro projects, and the
        /// AlwaysShowFunctionDataConnection toggle turns that filter off. With no project open, the
        /// result is false.
        /// </summary>
        public bool FilterSyriTroDataAssignment => (currentProjectProvider.GetCurrentOpenedProject()?.SyriTro ?? false) && !FeatureToggle.Instance["AlwaysShowFunctionDataConnection"];

        /// <summary>
        /// Unlike FilterSyriTroDataAssignment, no feature toggle can turn this filter off.
        /// </summary>
        public bool FilterSyriTroProperties => currentProjectProvider.GetCurrentOpenedProject()?.SyriTro ?? false;

        public IFunctionUsersListViewModel VisibilityViewModel => visibilityViewModel.Value;

        public IFunctionModel Model { get; }

        public IEnumerable<ITradeDisplayViewModel> AvailableTrades => availableTrades.Value;

        public ITradeDisplayViewModel SelectedTrade
        {
            get => Get<ITradeDisplayViewModel>();
            set => Set(value);
        }

        public ICommand SaveNameCommand { get; }
        public ICommand SaveTradeCommand { get; }
        public ICommand SaveLogicalNameCommand { get; }
        public ICommand SaveVisualizationTypeCommand { get; }
        public ICommand GoToUserManagementCommand { get; }

        public string Name
        {
            get => Get<string>();
            set
            {
                Set(value);
                // Runs on every assignment, including the ones the EntityName observer makes, so a
                // name error always matches the current text and blocks SaveNameCommand.
                ValidateEntityName(value);
            }
        }

        public string LogicalName
        {
            get => Get<string>();
            set => Set(value);
        }

        public IVisualizationElement SelectedVisualizationElement
        {
            get => Get<IVisualizationElement>();
            set => Set(value);
        }

        public string Type
        {
            get => Get<string>();
            private set => Set(value);
        }

        /// <summary>
        /// Read-only unless the LogicalNameIsEditable toggle is on.
        /// </summary>
        public bool LogicalNameReadOnly => !FeatureToggle.Instance["LogicalNameIsEditable"];

        public ICollection<IVisualizationElement> VisualizationElements => visualizationItems.Value;

        public IIdObject Id => Model.Id;

        /// <summary>
        /// Keyed by each datapoint view's Index. Dictionary.Add throws if two datapoint views share
        /// an index.
        /// </summary>
        public IDictionary<int, IDatapointviewViewModel> DatapointViewCollection { get; }

        public string Category
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// True when the function has no assignment type at all. It is also true for a Channel
        /// assignment whose selection is Datapoint (the manual entry). Every other case returns false, including
        /// Datapoint.
        /// </summary>
        public bool IsDataPointAssignment
        {
            get
            {
                if (!Model.AssignmentType.Equals(DataAssignmentType.NotAssigned))
                {
                    if (Model.AssignmentType.Equals(DataAssignmentType.Channel))
                        return Model.AssignmentSelection.Equals(DataAssignmentSelection.Datapoint);
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// True for both Channel and Datapoint assignments. These are the two cases in which
        /// LoadDataAssignment builds the channel list.
        /// </summary>
        public bool IsChannelAssignment
        {
            get
            {
                if (!Model.AssignmentType.Equals(DataAssignmentType.Channel))
                    return Model.AssignmentType.Equals(DataAssignmentType.Datapoint);
                return true;
            }
        }

        /// <summary>
        /// Only the Auto assignment type makes this false.
        /// </summary>
        public bool IsNotAutoAssignment => !Model.AssignmentType.Equals(DataAssignmentType.Auto);

        public IObservableCollection<IChannelAssignmentViewModel> Channels { get; private set; }

        public ICommand ChangeChannelCommand { get; }

        public IChannelAssignmentViewModel SelectedChannel
        {
            get => Get<IChannelAssignmentViewModel>();
            set
            {
                Set(value);
                ValidateChannel(value);
                // Raised so that bindings re-read IsDataPointAssignment after each selection
                // change.
                RaisePropertyChanged(nameof(IsDataPointAssignment));
            }
        }

        public string ChannelAssignmentHeader { get; private set; }

        /// <summary>
        /// Worked out again from the model by the function service on every read.
        /// </summary>
        public bool IsSecurityFunction => FunctionService.IsSecurityAreaFunction(Model);

        protected IFunctionService FunctionService { get; }

        /// <summary>
        /// The order of steps matters. Fields and Model are set first because
        /// UpdateSelectedIconProperty, TradeChanged and LoadDataAssignment all read them.
        /// </summary>
        public FunctionSidebarViewModel(IFunctionModel model, IPropertyValidator nameValidator, IVisualizationElementsCollection visualizationElementsCollection, IFunctionService functionService, ICombinedParameterViewModelFactory parameterViewModelFactory, ITradeService tradeService, Func<ITradeModel, ITradeDisplayViewModel> createTradeViewModel, ILocalizationService localizationService, Func<IDatapointviewModel, IFunctionModel, IDatapointviewViewModel> createDatapointviewViewModel, ISetCategoryAndTypeService setCategoryAndTypeService, IViewModelCollectionFactory<IChannelModel, IChannelAssignmentViewModel> channelViewModelCollectionFactory, Func<string, int, bool, IChannelAssignmentNonModelViewModel> channelAssignmentViewModelCreator, Func<Predicate<IChannelModel>, IObservableChannelCollectionByPredicate> availableChannelCollectionCreator, Func<IFunctionModel, IFunctionUsersListViewModel> userFunctionListViewModelCreator, INavigationHistory navigationHistory, ICurrentProjectProvider currentProjectProvider, INavigationRequestPerformer navigationRequestPerformer, Func<IFunctionModel, IFunctionSidebarHelpProvider> functionSidebarHelpProviderCreator)
        {
            this.createDatapointviewViewModel = createDatapointviewViewModel;
            this.channelViewModelCollectionFactory = channelViewModelCollectionFactory;
            this.channelAssignmentViewModelCreator = channelAssignmentViewModelCreator;
            this.availableChannelCollectionCreator = availableChannelCollectionCreator;
            this.navigationHistory = navigationHistory;
            this.currentProjectProvider = currentProjectProvider;
            this.navigationRequestPerformer = navigationRequestPerformer;
            DatapointViewCollection = new Dictionary<int, IDatapointviewViewModel>();
            this.tradeService = tradeService;
            this.createTradeViewModel = createTradeViewModel;
            this.nameValidator = nameValidator;
            this.visualizationElementsCollection = visualizationElementsCollection;
            Model = model;
            FunctionService = functionService;
            SaveNameCommand = new RelayCommand(ExecuteChangeName, CanExecuteChangeName);
            SaveLogicalNameCommand = new RelayCommand(ExecuteChangeLogicalName, CanExecuteChangeLogicalName);
            SaveVisualizationTypeCommand = new RelayCommand(ExecuteChangeVisualizationType, CanExecuteChangeVisualizationType);
            SaveTradeCommand = new RelayCommand(SaveTradeCommandExecute, CanSaveTradeCommandExecute);
            ChangeChannelCommand = new RelayCommand(ExecuteChangeChannel, CanExecuteChangeChannel);
            GoToUserManagementCommand = new RelayCommand(_ => GoToUserManagement());

            // Shared by the parameter factory and SetChannelAssignmentHeader, so the localization
            // lookup runs at most once, and only when one of them first needs it.
            var localizedModel = new Lazy<IPackageParameterHostBaseModel>(() => localizationService.GetPackageFunctionModel(Model));

            // Goes through the Name setter, so an invalid stored name is flagged as soon as the
            // sidebar opens.
            Name = model.EntityName;
            LogicalName = model.LogicalName;
            // Needs visualizationElementsCollection to be assigned already. It selects the icon
            // element before the IconId observer exists.
            UpdateSelectedIconProperty(Model);

            availableTrades = new Lazy<IEnumerable<ITradeDisplayViewModel>>(CreateTradeDisplayViewModels);
            visibilityViewModel = new Lazy<IFunctionUsersListViewModel>(() => userFunctionListViewModelCreator.Invoke(Model));

            // Keeps SelectedVisualizationElement, Name and LogicalName in step when the model is
            // changed from elsewhere.
            PropertyObserverFactory
                .CreateStatic(Model, () => Model.IconId, UpdateSelectedIconProperty)
                .Register(this);
            PropertyObserverFactory
                .CreateStatic(Model, () => Model.EntityName, _ => Name = Model.EntityName)
                .Register(this);
            PropertyObserverFactory
                .CreateStatic(Model, () => Model.LogicalName, _ => LogicalName = Model.LogicalName)
                .Register(this);
            // Any change to the function's trade collection re-reads the selection and resets the
            // baseline.
            new CollectionObserverFactory().Observe(this.tradeService.GetTradesOf(Model)).OnChangeDo(_ => TradeChanged()).Register(this);

            // The first read of AvailableTrades inside TradeChanged builds the trade list, so the
            // selection and baseline are set before the view binds.
            TradeChanged();

            visualizationItems = new Lazy<ICollection<IVisualizationElement>>(() =>
            {
                var items = visualizationElementsCollection.Items;
                CollectionViewSource.GetDefaultView(items).SortDescriptions.Add(new SortDescription(nameof(IVisualizationElement.Text), ListSortDirection.Ascending));
                return items;
            });
            // Must run before the sort on DatapointViewCollection.Values is added below, because
            // this call fills that dictionary.
            LoadDataAssignment();

            // The sort uses the property path string "Model.Index", so each datapoint view must
            // expose Model with an Index property.
            CollectionViewSource
                .GetDefaultView(DatapointViewCollection.Values)
                .SortDescriptions.Add(new SortDescription("Model.Index", ListSortDirection.Ascending));

            ParameterViewModels = parameterViewModelFactory.Create(model, localizedModel);
            // The sort is added only when the factory returned a collection; ShowParameters also
            // handles the null case.
            if (ParameterViewModels != null)
            {
                CollectionViewSource.GetDefaultView(ParameterViewModels)
                    .SortDescriptions.Add(new SortDescription("Model.Index", ListSortDirection.Ascending));
            }

            SetChannelAssignmentHeader(localizedModel);
            // The service reports its results through the two setter callbacks instead of through
            // return values.
            setCategoryAndTypeService.SetCategoryAndType(model, category => Category = category, type => Type = type, this);
            SetSidebarHelp(functionSidebarHelpProviderCreator);
        }

        public T GetModel<T>() where T : class
        {
            // Returns null when the model does not implement T.
            return Model as T;
        }

        private IEnumerable<ITradeDisplayViewModel> CreateTradeDisplayViewModels()
        {
            var trades = tradeService.GetAllTrades()
                .Select(createTradeViewModel)
                .ToList();

            // An entry with a null model stands for "no trade"; GetSelectedTrade picks it when the
            // function has no trade.
            trades.Add(createTradeViewModel.Invoke(null));
            // The selection is set here as well, so it is correct whichever caller first reads
            // AvailableTrades.
            SelectedTrade = GetSelectedTrade(trades);

            // Ascending on a bool puts false before true, so entries are grouped by IsSortable
            // first and then ordered by localized name.
            CollectionViewSource.GetDefaultView(trades).SortDescriptions.Add(new SortDescription(nameof(ITradeDisplayViewModel.IsSortable), ListSortDirection.Ascending));
            CollectionViewSource.GetDefaultView(trades).SortDescriptions.Add(new SortDescription(nameof(ITradeDisplayViewModel.LocalizedName), ListSortDirection.Ascending));

            return trades;
        }

        private bool CanExecuteChangeName(object obj)
        {
            // These checks read only the errors registered for each property; an empty error list
            // enables the save.
            return !ErrorsContainer.GetErrors(() => Name).Any();
        }

        private bool CanExecuteChangeLogicalName(object obj)
        {
            return !ErrorsContainer.GetErrors(() => LogicalName).Any();
        }

        private bool CanExecuteChangeVisualizationType(object obj)
        {
            return !ErrorsContainer.GetErrors(() => VisualizationElements).Any();
        }

        /// <summary>
        /// Resetting the baseline together with the selection leaves SaveTradeCommand disabled
        /// until the user picks a different trade.
        /// </summary>
        private void TradeChanged()
        {
            SelectedTrade = GetSelectedTrade(AvailableTrades);
            currentSelectedTrade = SelectedTrade;
        }

        private ITradeDisplayViewModel GetSelectedTrade(IEnumerable<ITradeDisplayViewModel> trades)
        {
            ITradeModel newTrade = tradeService.GetTradeOf(Model);

            // A candidate with a model matches when its Id.Id equals the function's trade Id.Id,
            // and the null-model entry matches only when the function has no trade. For example,
            // if the trade has Id.Id 7, only the entry with Id.Id 7 matches. SingleOrDefault
            // returns null when nothing matches and throws when more than one entry matches.
            return trades.Where(tradeCandidate => tradeCandidate.Model != null ? newTrade != null && tradeCandidate.Model.Id.Id.Equals(newTrade.Id.Id) : newTrade == null).ToList().SingleOrDefault();
        }

        private void ExecuteChangeName(object obj)
        {
            // Writing the trimmed text back runs validation again. For example, "  Pump " becomes
            // "Pump", and if the model already holds "Pump" the service is not called.
            Name = Name.Trim();
            if (!Model.EntityName.Equals(Name))
            {
                Model.EntityName = Name;
                FunctionService.Update(Model);
            }
        }

        private void ExecuteChangeLogicalName(object obj)
        {
            // The model and service are touched only when the text actually differs.
            if (!Model.LogicalName.Equals(LogicalName))
            {
                Model.LogicalName = LogicalName;
                FunctionService.Update(Model);
            }
        }

        private void ExecuteChangeVisualizationType(object obj)
        {
            string currentIconId = GetSelectedIconId();
            // The comparison uses the invariant string from GetSelectedIconId, the same form that
            // UpdateSelectedIconProperty parses back.
            if (!Model.IconId.Equals(currentIconId))
            {
                Model.IconId = currentIconId;
                FunctionService.Update(Model);
            }
        }

        private bool CanSaveTradeCommandExecute(object obj)
        {
            // object.Equals treats two null models as equal, so moving from "no trade" to "no
            // trade" leaves the command disabled.
            return !object.Equals(SelectedTrade?.Model, currentSelectedTrade?.Model);
        }

        private void SaveTradeCommandExecute(object obj)
        {
            // The baseline is not reset here; it is refreshed through TradeChanged when the
            // observed trade collection of the function changes.
            tradeService.ChangeTradeTo(Model, SelectedTrade.Model);
        }

        private void ExecuteChangeChannel(object obj)
        {
            // The assignment selection is written to the model before the service call. For the
            // empty or manual entries, GetModel returns null, and that null is passed on as the
            // channel.
            if (SelectedChannel != null)
            {
                UpdateCurrentAssignmentSelectionOnModel();
                FunctionService.UpdateChannelAssignment(Model, SelectedChannel.GetModel<IChannelModel>());
            }
        }

        private bool CanExecuteChangeChannel(object args)
        {
            // A reference comparison. Re-selecting the same view model instance keeps the command
            // disabled.
            return currentSelectedChannel != SelectedChannel;
        }

        private void UpdateCurrentAssignmentSelectionOnModel()
        {
            // The manual and empty entries have no channel model, so either one counts as
            // Datapoint.
            Model.AssignmentSelection = SelectedChannel?.GetModel<IChannelModel>() != null ? DataAssignmentSelection.Channel : DataAssignmentSelection.Datapoint;
        }

        private void ValidateEntityName(string newName)
        {
            // The old error is cleared first, so a name that becomes valid loses its error at
            // once.
            ErrorsContainer.ClearErrors(() => Name);
            if (!nameValidator.Validate(new List<string>(), newName))
            {
                ErrorsContainer.SetErrors(() => Name, new[] { Selsatia.Sollemex.Resources.Resources.NameEmpty });
            }
        }

        private void ValidateChannel(IChannelAssignmentViewModel newChannel)
        {
            ErrorsContainer.ClearErrors(() => SelectedChannel);
            // A missing channel is an error only while the model expects a real channel. The
            // message is formatted with the function's Name.
            if (newChannel.IsNulll() && Model.AssignmentSelection == DataAssignmentSelection.Channel)
            {
                ErrorsContainer.SetErrors(() => SelectedChannel, new[] { string.Format(Properties.Resources.FunctionChannelValidatorMissingChannelMessage, (object)Name) });
            }
        }

        private void UpdateSelectedIconProperty(IFunctionModel obj)
        {
            // A non-numeric IconId leaves the current selection as it is. For example, "12"
            // selects the element that the collection returns for 12.
            if (int.TryParse(obj.IconId, out int iconId))
            {
                SelectedVisualizationElement = visualizationElementsCollection[iconId];
            }
        }

        private string GetSelectedIconId()
        {
            // Formatted with the invariant culture so the stored text is culture-independent.
            return SelectedVisualizationElement.IconId.ToString(CultureInfo.InvariantCulture);
        }

        private void LoadDataAssignment()
        {
            // Only the Channel and Datapoint types get a list. Every other type gets an empty
            // collection, so bindings never see null.
            if (Model.AssignmentType.Equals(DataAssignmentType.Channel) || Model.AssignmentType.Equals(DataAssignmentType.Datapoint))
            {
                Channels = GetChannelAssignmentEntries();
                CollectionViewSource.GetDefaultView(Channels).SortDescriptions.Add(new SortDescription(nameof(IChannelAssignmentViewModel.SortIndex), ListSortDirection.Ascending));
                CollectionViewSource.GetDefaultView(Channels).SortDescriptions.Add(new SortDescription(nameof(IChannelAssignmentViewModel.ObjectId), ListSortDirection.Ascending));
                // The associated-channel observer is registered before the first selection.
                // SetChannelSelection needs Channels to be assigned because it searches that list.
                InitChannelSelection();
                SetChannelSelection();
            }
            else
            {
                Channels = new SelsatiaObservableCollection<IChannelAssignmentViewModel>();
            }

            // Only the Channel type needs this observer, because only then does
            // IsDataPointAssignment depend on AssignmentSelection.
            if (Model.AssignmentType.Equals(DataAssignmentType.Channel))
            {
                PropertyObserverFactory
                    .CreateStatic(Model, () => Model.AssignmentSelection, _ => this.RaisePropertyChanged(() => IsDataPointAssignment, base.RaisePropertyChanged))
                    .Register(this);
            }

            // Each datapoint view gets its own view model, built with this function model and
            // stored under its Index.
            foreach (IDatapointviewModel datapointviewModel in FunctionService.GetDatapointviews(Model))
            {
                IDatapointviewViewModel datapointViewModel = createDatapointviewViewModel(datapointviewModel, Model);
                DatapointViewCollection.Add(datapointviewModel.Index, datapointViewModel);
            }
        }

        private IObservableCollection<IChannelModel> GetAssociatedChannels()
        {
            // The service is asked again on every call rather than having the result cached.
            return FunctionService.GetAssociatedChannels(Model);
        }

        private void InitChannelSelection()
        {
            new CollectionObserverFactory()
                .Observe(GetAssociatedChannels())
                .OnChangeDo(_ => SetChannelSelection())
                .Register(this);
        }

        private void SetChannelSelection()
        {
            // Going through the setter runs channel validation. Setting the baseline to the same
            // instance disables ChangeChannelCommand until the user chooses another entry.
            SelectedChannel = GetCurrentAssociatedChannelViewModel();
            currentSelectedChannel = SelectedChannel;
        }

        private IViewModelCollection<IChannelAssignmentViewModel> GetChannelAssignmentEntries()
        {
            IViewModelCollection<IChannelAssignmentViewModel> channelAssignmentViewModels = channelViewModelCollectionFactory.Create(GetPossibleChannels());
            if (Model.AssignmentType.Equals(DataAssignmentType.Channel))
            {
                // Only the Channel type gets these two entries without a channel model: a blank
                // one and the manual entry, which GetManualDatapointAssignmentItem finds by name.
                channelAssignmentViewModels.Add(channelAssignmentViewModelCreator(string.Empty, 2, true));
                channelAssignmentViewModels.Add(channelAssignmentViewModelCreator(Selsatia.Sollemex.Resources.Resources.ChannelAssigmentManualEntryName, 3, false));
            }

            return channelAssignmentViewModels;
        }

        private IChannelAssignmentViewModel GetCurrentAssociatedChannelViewModel()
        {
            // With any selection other than Channel, the manual entry is shown. For the Datapoint
            // type that entry is not in the list, so the result is null.
            if (!Model.AssignmentSelection.Equals(DataAssignmentSelection.Channel))
            {
                return GetManualDatapointAssignmentItem();
            }

            // Only the first associated channel counts. Entries with a null Id never match, thanks
            // to "?? false", and no associated channel gives null.
            return Channels.FirstOrDefault(channelVm => channelVm.Id?.Equals(GetAssociatedChannels().FirstOrDefault()?.Id) ?? false);
        }

        private IChannelAssignmentViewModel GetManualDatapointAssignmentItem()
        {
            // The manual entry is recognised by its null Id together with a display name that
            // equals the resource text.
            return Channels.FirstOrDefault(channelVm => channelVm.Id == null && channelVm.DisplayName.Equals(Selsatia.Sollemex.Resources.Resources.ChannelAssigmentManualEntryName));
        }

        private IObservableCollection<IChannelModel> GetPossibleChannels()
        {
            // Only enabled channels whose TypeUrn equals the model's ChannelTypeUrn are offered. A
            // null creator gives null.
            return availableChannelCollectionCreator?.Invoke(channelModel => channelModel.TypeUrn.Equals(Model.ChannelTypeUrn) && channelModel.Enabled);
        }

        private void SetChannelAssignmentHeader(Lazy<IPackageParameterHostBaseModel> localizedModel)
        {
            // Each step of the lookup chain logs its own warning when it comes back empty, and the
            // later steps pass the null on through "?.".
            var function = GetPropertyWithLogging<IPackageParameterHostBaseModel, IPackageFunctionModel>(() => localizedModel.Value,
                log => log.Warn($"No localized function of type {Model.Urn} was found."));

            var functionChannel = GetPropertyWithLogging<IPackageChannelModel, IPackageFunctionChannelModel>(() => function?.GetChannel(Model.ChannelTypeUrn),
                log => log.Warn($"No localized function channel of type {Model.ChannelTypeUrn} was found."));

            var value = GetPropertyWithLogging<string, string>(() => functionChannel?.AssignmentHeader,
                log => log.Warn($"The function channel of type {Model.Urn}/{Model.ChannelTypeUrn} does not contain a localization for the header.\nUsing fallback {Selsatia.Sollemex.Resources.Resources.FunctionChannelAssignmentHeader}."));

            // The fallback resource text is used when any step failed or the header is blank.
            ChannelAssignmentHeader = !string.IsNullOrWhiteSpace(value) ? value : Selsatia.Sollemex.Resources.Resources.FunctionChannelAssignmentHeader;
        }

        private TFinal GetPropertyWithLogging<TProperty, TFinal>(Func<TProperty> getProperty, Action<ILog> logging)
            where TProperty : class
            where TFinal : class, TProperty
        {
            // The cast uses "as", so a non-null value of the wrong runtime type also counts as
            // missing and is logged.
            var result = getProperty() as TFinal;
            if (result == null)
            {
                logging(Log);
            }

            return result;
        }

        private void GoToUserManagement()
        {
            // History is cleared first. The project view is opened next, and the user
            // administration view is then shown in the same region.
            navigationHistory.ResetHistory();

            var projectId = currentProjectProvider.GetCurrentProjectId();
            navigationRequestPerformer.PerformNavigation("OpenedProject", "MiddleRegion", projectId);
            navigationRequestPerformer.PerformNavigation(Core.Contracts.ViewNames.UserAdministrationView, "MiddleRegion");
        }

        private void SetSidebarHelp(Func<IFunctionModel, IFunctionSidebarHelpProvider> functionSidebarHelpProviderCreator)
        {
            var functionSidebarHelpProvider = functionSidebarHelpProviderCreator(Model);
            // The observer keeps SideBarHelpPath equal to the provider's HelpLinkFromFunction, and
            // HasSideBarHelp is derived from that path.
            PropertyObserverFactory
                .CreateStatic(functionSidebarHelpProvider, () => functionSidebarHelpProvider.HelpLinkFromFunction, _ => SideBarHelpPath = functionSidebarHelpProvider.HelpLinkFromFunction, true)
                .Register(this);
        }
    }
}
