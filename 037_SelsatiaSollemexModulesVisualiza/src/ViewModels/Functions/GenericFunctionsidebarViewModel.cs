/*
 * Backs a sidebar for editing one function model: its name, logical name, visualization icon,
 * trade, parameters and data point views. The constructor wires everything in a fixed order. It
 * copies the model's values into bindable properties, builds the trade list and its selection, and
 * registers observers so later model changes flow back into Name, LogicalName, the selected icon
 * and the selected trade. Edits flow the other way only through the commands, and each command
 * writes the model and calls FunctionService.Update only when the value actually changed.
 * Validation errors held in ErrorsContainer decide whether the name and logical name can be saved.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;
using Selsatia.Sollemex.Universal.Mvvm;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using System;
using System.Globalization;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.FeatureToggles;
using Selsatia.Sollemex.Universal.Helper;
using System.Collections.Specialized;

namespace Selsatia.Sollemex.Modules.Visualization.ViewModels.Functions
{
    public class GenericFunctionSidebarViewModel : ValidatableBindableBase, IGenericFunctionSidebarViewModel
    {
        #region Constructor

        public GenericFunctionSidebarViewModel(IGenericFunctionModel model,
            IPropertyValidator nameValidator,
            IVisualizationElementsCollection visualizationElementsCollection,
            IFunctionService functionService,
            IParameterViewModelFactory parameterViewModelFactory,
            ITradeService tradeService,
            Func<ITradeModel, ITradeDisplayViewModel> tradeViewModelFunc,
            ILocalizationService localizationService,
            Func<IDatapointviewModel, IFunctionModel, IDatapointviewViewModel> createDatapointviewViewModel,
            ISetCategoryAndTypeService setCategoryAndTypeService)
            : base()
        {
            this.createDatapointviewViewModel = createDatapointviewViewModel;
            this.setCategoryAndTypeService = setCategoryAndTypeService;
            // Filled by LoadDataPointViews later in the constructor, keyed by each data point
            // view's Index.
            DatapointViewCollection = new Dictionary<int, IDatapointviewViewModel>();
                
            this.tradeService = tradeService;
            this.tradeViewModelFunc = tradeViewModelFunc;
            this.nameValidator = nameValidator;
            // Must be set before UpdateSelectedIconProperty runs below, because that method
            // indexes into this collection.
            this.visualizationElementsCollection = visualizationElementsCollection;

            Model = model;
            FunctionService = functionService;

            SaveNameCommand = new RelayCommand(ExecuteChangeName, CanExecuteChangeName);
            SaveLogicalNameCommand = new RelayCommand(ExecuteChangeLogicalName, CanExecuteChangeLogicalName);
            SaveVisualizationTypeCommand = new RelayCommand(ExecuteChangeVisualizationType, CanExecuteChangeVisualizationType);

            SaveTradeCommand = new RelayCommand(SaveTradeCommandExecute);

            // Deferred so the localization service is only asked when something first reads the
            // value; the lambda reads Model, which is already assigned by then.
            localizedModel = new Lazy<IPackageParameterHostModel>(() => localizationService.GetPackageFunctionModel(Model));

            // Setting Name also validates it, so an invalid stored name shows its error as soon as
            // the sidebar opens.
            Name = Model.EntityName;
            LogicalName = Model.LogicalName;
            UpdateSelectedIconProperty(Model);

            // There is one entry per known trade, plus an extra entry wrapping null that stands
            // for no trade and is matched by GetSelectedTrade when the function has none. The cast
            // on the next line works because ToList produced a List.
            AvailableTrades = this.tradeService.GetAllTrades().Select(tradeModel => this.tradeViewModelFunc(tradeModel)).ToList();
            (AvailableTrades as List<ITradeDisplayViewModel>).Add(this.tradeViewModelFunc(null));
            // Needs AvailableTrades complete, including the null entry, or a function without a
            // trade would get no selection.
            SelectedTrade = GetSelectedTrade();


            // The default view sorts first by IsSortable, then by LocalizedName, both ascending;
            // sorting the view leaves the order of the underlying list unchanged.
            CollectionViewSource.GetDefaultView(AvailableTrades).SortDescriptions.Add(new SortDescription(PropertyNameResolver.GetPropertyName<ITradeDisplayViewModel>(vm => vm.IsSortable), ListSortDirection.Ascending));
            CollectionViewSource.GetDefaultView(AvailableTrades).SortDescriptions.Add(new SortDescription(PropertyNameResolver.GetPropertyName<ITradeDisplayViewModel>(vm => vm.LocalizedName), ListSortDirection.Ascending));

            // These three observers push later model changes into the bindable properties; the
            // EntityName one also re-runs validation through the Name setter.
            PropertyObserverFactory
                .CreateStatic<IFunctionModel>(Model, () => Model.IconId, UpdateSelectedIconProperty)
                .Register(this);

            PropertyObserverFactory
                .CreateStatic<IFunctionModel>(Model, () => Model.EntityName, action =>
                {
                    Name = Model.EntityName;
                })
                .Register(this);

            PropertyObserverFactory
                .CreateStatic<IFunctionModel>(Model, () => Model.LogicalName, action =>
                {
                    LogicalName = Model.LogicalName;
                })
                .Register(this);

            // Any change to the function's trade collection re-runs GetSelectedTrade so the
            // selection follows the model.
            new CollectionObserverFactory()
                .Observe(this.tradeService.GetTradesOf(Model))
                .OnChangeDo(TradeChanged)
                .Register(this);

            // The elements are fetched and their default view sorted by Text only on the first
            // read of VisualizationElements; later reads reuse the same collection.
            visualizationItems = new Lazy<ICollection<IVisualizationElement>>(() =>
            {
                var items = visualizationElementsCollection.Items;
                CollectionViewSource.GetDefaultView(items)
                    .SortDescriptions.Add(new SortDescription("Text", ListSortDirection.Ascending));
                return items;
            });

            LoadDataPointViews();

            // The factory receives the lazy localized model rather than its value, so localization
            // is resolved only if a parameter needs it.
            ParameterViewModels = parameterViewModelFactory.Create(model, localizedModel);
            // A null result is tolerated: the sort is skipped and ParameterViewModels stays null.
            if (ParameterViewModels != null)
            {
                CollectionViewSource.GetDefaultView(ParameterViewModels)
                .SortDescriptions.Add(new SortDescription("Model.Index", ListSortDirection.Ascending));
            }
            // The service reports category and type through callbacks, which write them through
            // the property setters and so raise change notifications.
            this.setCategoryAndTypeService.SetCategoryAndType(model, category => Category = category, type => Type=type, this);

        }

        #endregion

        #region Public Properties

        public ICollection<IParameterViewModel> ParameterViewModels { get; }

        public IFunctionModel Model { get; }

        public IEnumerable<ITradeDisplayViewModel> AvailableTrades
        {
            get { return Get<IEnumerable<ITradeDisplayViewModel>>(); }
            private set { Set(value); }
        }

        public ITradeDisplayViewModel SelectedTrade
        {
            get { return Get<ITradeDisplayViewModel>(); }
            set { Set(value); }
        }

        public ICommand SaveNameCommand { get; }

        public ICommand SaveTradeCommand { get; private set; }

        public ICommand SaveLogicalNameCommand { get; }

        public ICommand SaveVisualizationTypeCommand { get; }

        public string Name
        {
            get { return Get<string>(); }
            set
            {
                Set(value);

                ValidateEntityName(value);
            }
        }

        public string LogicalName
        {
            get { return Get<string>(); }
            set
            {
                Set(value);
            }
        }

        public IVisualizationElement SelectedVisualizationElement
        {
            get { return Get<IVisualizationElement>(); }
            set { Set(value); }
        }

        public string Type
        {
            get { return Get<string>(); }
            private set { Set(value); }
        }

        /// <summary>
        /// Read-only unless the LogicalNameIsEditable toggle is on; the toggle is read on every
        /// access, not cached.
        /// </summary>
        public bool LogicalNameReadOnly => FeatureToggle.Instance["LogicalNameIsEditable"] ? false : true;

        #endregion

        #region Public Methods

        public ICollection<IVisualizationElement> VisualizationElements => visualizationItems.Value;

        #endregion

        #region Private Methods

        /// <summary>
        /// Saving is allowed only while ErrorsContainer holds no error for Name; ValidateEntityName
        /// is what sets or clears that error.
        /// </summary>
        private bool CanExecuteChangeName(object obj)
        {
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
        
        private void TradeChanged(NotifyCollectionChangedEventArgs obj)
        {
            SelectedTrade = GetSelectedTrade();
        }

        /// <summary>
        /// Returns the entry whose model has the same Id.Id as the function's current trade, or the
        /// null-model entry when the function has no trade. For example, with trades A and B plus
        /// the null entry, a function in B selects B's entry. SingleOrDefault gives null when
        /// nothing matches and throws when more than one entry matches.
        /// </summary>
        private ITradeDisplayViewModel GetSelectedTrade()
        {
            var newTrade = tradeService.GetTradeOf(Model);
            return AvailableTrades.Where(tradeCandidate =>
            {
                if (tradeCandidate.Model == null)
                {
                    return newTrade == null;
                }
                else
                {
                    return newTrade != null ? tradeCandidate.Model.Id.Id.Equals(newTrade.Id.Id) : false;
                }
            }).ToList().SingleOrDefault();
        }

        /// <summary>
        /// Trimming goes through the Name setter, so validation re-runs. The model is written and
        /// the service updated only if the trimmed name differs, so "  Pump " saves as "Pump"
        /// unless the model already holds "Pump".
        /// </summary>
        private void ExecuteChangeName(object obj)
        {
            Name = Name.Trim();
            if (!Model.EntityName.Equals(Name))
            {
                Model.EntityName = Name;
                FunctionService.Update(Model);
            }
        }

        /// <summary>
        /// Compares with the stored value so an unchanged logical name causes no service call.
        /// </summary>
        private void ExecuteChangeLogicalName(object obj)
        {
            if (!Model.LogicalName.Equals(LogicalName))
            {
                Model.LogicalName = LogicalName;
                FunctionService.Update(Model);
            }
        }

        /// <summary>
        /// The icon id is stored as a string, so the selected element's numeric id is formatted
        /// before comparing; a save happens only on a difference.
        /// </summary>
        private void ExecuteChangeVisualizationType(object obj)
        {
            var selectedItemToString = GetSelectedIconId();
            if (!Model.IconId.Equals(selectedItemToString))
            {
                Model.IconId = selectedItemToString;
                FunctionService.Update(Model);
            }
        }

        /// <summary>
        /// Hands the selected entry's model to the trade service; for the no-trade entry that model
        /// is null.
        /// </summary>
        private void SaveTradeCommandExecute(object obj)
        {
            tradeService.ChangeTradeTo(Model, SelectedTrade.Model);
        }

        /// <summary>
        /// Errors are cleared first so a corrected name drops its old message. The validator is
        /// then given an empty list, and a failure records the NameEmpty message.
        /// </summary>
        private void ValidateEntityName(string newName)
        {
            ErrorsContainer.ClearErrors(() => Name);

            if (!nameValidator.Validate(new List<string>(), newName))
            {
                ErrorsContainer.SetErrors(() => Name, new[] { Resources.Resources.NameEmpty });
            }
        }

        /// <summary>
        /// A numeric IconId such as "7" selects the element the collection returns for 7; a
        /// non-numeric id leaves the current selection untouched.
        /// </summary>
        private void UpdateSelectedIconProperty(IFunctionModel obj)
        {
            int visualizationIconId;
            if (int.TryParse(obj.IconId, out visualizationIconId))
            {
                SelectedVisualizationElement = visualizationElementsCollection[visualizationIconId];
            }
        }

        private string GetSelectedIconId()
        {
            // Invariant culture keeps the text free of culture-specific formatting, so it compares
            // reliably with the stored IconId string.
            return SelectedVisualizationElement.IconId.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Each view model is keyed by its data point view's Index; Dictionary.Add throws if two
        /// views share an Index.
        /// </summary>
        private void LoadDataPointViews()
        {
            foreach (IDatapointviewModel datapointViewModel in FunctionService.GetDatapointviews(Model))
            {
                var viewmodel = createDatapointviewViewModel.Invoke(datapointViewModel, Model);
                DatapointViewCollection.Add(datapointViewModel.Index, viewmodel);
            }
        }

        /// <summary>
        /// Returns null when the model is not a T.
        /// </summary>
        public T GetModel<T>() where T : class
        {
            return Model as T;
        }

        private readonly IPropertyValidator nameValidator;
        private readonly IVisualizationElementsCollection visualizationElementsCollection;
        protected IFunctionService FunctionService { get; }
        private readonly ITradeService tradeService;
        private readonly Func<ITradeModel, ITradeDisplayViewModel> tradeViewModelFunc;
        private readonly Lazy<IPackageParameterHostModel> localizedModel;
        private readonly Func<IDatapointviewModel, IFunctionModel, IDatapointviewViewModel> createDatapointviewViewModel;
        private readonly ISetCategoryAndTypeService setCategoryAndTypeService;
        #endregion
        /// <summary>
        /// Created in the constructor, whose lambda applies the Text sort on first use.
        /// </summary>
        private Lazy<ICollection<IVisualizationElement>> visualizationItems;

        public IIdObject Id => Model.Id;
        public IDictionary<int, IDatapointviewViewModel> DatapointViewCollection { get; }

        public string Category
        {
            get { return Get<string>(); }
            set { Set(value); }
        }
    }
}
