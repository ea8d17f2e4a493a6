/*
 * View model for an internal data point whose type can be chosen only from a fixed list of basic
 * data point types. The constructor starts an async load of the package's data point definitions.
 * That load filters them to the allowed URNs, builds one type view model per URN sorted by
 * localized name, and raises change notifications when done. Property observers on the model's
 * Urn, EntityName and DefaultValue re-raise the dependent view properties. Choosing a type looks
 * up the matching loaded definition and updates the model from it, so the definitions must have
 * loaded before a type is set.
 */
namespace Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels.InternalDataPoints
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Threading.Tasks;
    using ConfigurationServiceClient.Contracts;
    using Contracts.DataPoints;
    using Contracts.DevicePackage;
    using Contracts.Package;
    using Interfaces.DataPoints;
    using Interfaces.ViewModel;
    using Prism.Events;
    using Resources;
    using Universal.Infrastructure;
    using Universal.Interfaces.DragDrop;
    using Universal.Interfaces.Helper;
    using Universal.Mvvm;
    using Selsatia.Sollemex.Core.Interfaces.DataPoints;
    using Selsatia.Sollemex.Core.Contracts;


    public class InternalDataPointViewModelBase :
        GeneralDataPointViewModelBase<IInternalDataPointModel>,
        IInternalDataPointViewModel
    {
        #region   Construction

        protected InternalDataPointViewModelBase(IInternalDataPointModel model,
                                                 IPackageDefinitionProvider packageDefinitionProvider,
                                                 IDragDropInfo selectedDataPointProvider,
                                                 Func<string, IDataPointModel, IDataPointTypeViewModel> dataPointTypeViewModelCreator,
                                                 IRepositoryFactory repositoryFactory,
                                                 IPropertyObserverFactory propertyObserverFactory,
                                                 IDataPointPropertiesValidator validator,
                                                 IEntityAddressingScheme entityAddressingScheme,
                                                 IDataPointModelFactory dataPointFactory,
                                                 IEventAggregator eventAggregator,
                                                 IAsyncResultNotifier resultNotifier,
                                                 Func<IDataPointModel, IDataPointLocalizationViewModel>
                                                     dataPointLocalizationViewModelCreator) :
            base(repositoryFactory,
                 validator,
                 model,
                 entityAddressingScheme,
                 dataPointLocalizationViewModelCreator,
                 eventAggregator,
                 resultNotifier)
        {
            this.packageDefinitionProvider = packageDefinitionProvider;
            this.dataPointTypeViewModelCreator = dataPointTypeViewModelCreator;
            this.dataPointFactory = dataPointFactory;
            // LoadDataPointDefinitions runs synchronously up to its first await and may finish at
            // once if the provider's task is already complete. That is why the provider and
            // creator fields it uses are assigned above this line.
            this.dataPointDefinitions =
                new NotifyTaskCompletion<ICollection<IDataPointDefinition>>(LoadDataPointDefinitions());
            // DragDropMessage reads this provider to build the message shown while dragging this
            // data point.
            SelectionProvider = selectedDataPointProvider;

            // Any change to the model's Urn, whether made by Update or elsewhere, re-raises every
            // type-dependent property through RaiseTypeUrnChanges.
            this.Observer.Add(
                              propertyObserverFactory.Create(Model, () => Model.Urn, RaiseTypeUrnChanges));
            this.Observer.Add(
                              propertyObserverFactory.Create(Model, () => Model.EntityName, _ =>
                                                                                                {
                                                                                                    this.OnPropertyChanged(() =>
                                                                                                                            this
                                                                                                                             .DataPointName);
                                                                                                }));

            this.Observer.Add(
                              propertyObserverFactory.Create(Model, () => Model.DefaultValue, _ =>
                                                                                                  {
                                                                                                      this.OnPropertyChanged(
                                                                                                                              () =>
                                                                                                                              this
                                                                                                                                  .
                                                                                                                                  DefaultValue);
                                                                                                  }));
        }

        #endregion

        #region   Public properties

        /// <summary>
        /// Holds nothing until LoadDataPointDefinitions has assigned the sorted type view models.
        /// </summary>
        public IEnumerable<IDataPointTypeViewModel> DataPointTypeViewModelCollection
        {
            get { return this.localizedDataPointTypeViewModels; }
        }


        public string DataPointTypeUrn
        {
            get { return Model.Urn; }

            // Setting this replaces the model's type with the loaded definition of that URN.
            // Unlike the two selection setters, it does not run SaveCommand.
            set { Update(value); }
        }

        public IDataPointTypeViewModel SelectedDataPointtypeViewModel
        {
            get
            {
                // Returns null when no loaded type view model matches the model's current URN, in
                // contrast to SelectedDataPointType, which falls back.
                return
                    this.DataPointTypeViewModelCollection.FirstOrDefault(
                                                                         datapointTypeViewModel =>
                                                                             datapointTypeViewModel.DataPointTypeUrn
                                                                             == this.DataPointTypeUrn);
            }
            set
            {
                // Update throws through Single if the URN has no loaded definition. Only after the
                // model is updated does SaveCommand run.
                Update(value.DataPointTypeUrn);
                this.SaveCommand.Execute(null);
            }
        }


        public override string DisplayName
        {
            get { return this.Model.EntityName; }
        }

        public override string InputOutputName
        {
            get { return DisplayName; }
        }

        public IEnumerable<string> DataPointTypes
        {
            get { return this.datapointTypes; }
        }


        public IDataPointTypeViewModel SelectedDataPointType
        {
            get
            {
                // When the model's URN is not among the allowed types, the alphabetically first
                // localized type is shown instead. The model keeps its URN in that case. First
                // throws if no types were loaded.
                return
                    this.localizedDataPointTypeViewModels.FirstOrDefault(
                                                                         dptvm =>
                                                                             dptvm.DataPointTypeUrn == Model.Urn) ??
                    this.localizedDataPointTypeViewModels.First();
            }
            set
            {
                Update(value.DataPointTypeUrn);
                this.SaveCommand.Execute(null);
            }
        }


        public string DragDropMessage
        {
            get
            {
                // A provider that can handle internal data points builds the message from this
                // item's entity name; any other provider supplies its own generic message.
                var dragDropMessageProvider = this.SelectionProvider as ISelectionProvider<IInternalDataPointViewModel>;

                return dragDropMessageProvider != null
                           ? dragDropMessageProvider.BuildDragDropMessage(this,
                                                                          m =>
                                                                              ((IDataPointViewModel) m).Model.EntityName)
                           : SelectionProvider.DragDropMessage;
            }
        }

        public string Error
        {
            get
            {
                // An empty string means the data point has no error. A missing or empty entity
                // name yields the empty-name resource text.
                return string.IsNullOrEmpty(Model.EntityName) ? Resources.EmptyDataPointName : string.Empty;
            }
        }

        public string Tooltip
        {
            get
            {
                // For an entity named Pump1 whose localized type name is Integer, this gives
                // "Pump1 | Integer".
                return string.Format(CultureInfo.InvariantCulture, "{0} | {1}", Model.EntityName,
                                     DataPointLocalization.TypeName);
            }
        }

        #endregion

        #region   Methods/Functions

        public override bool Matches(string filterString)
        {
            // A null or empty filter matches every data point.
            if (string.IsNullOrEmpty(filterString))
            {
                return true;
            }
            // This is a case-insensitive substring test: the filter "pu" matches "Pump1".
            return DisplayName.IndexOf(filterString, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        public override bool MatchesAdvanced(string filterString)
        {
            // This also matches on the localized name of SelectedDataPointType, so typing a type
            // name finds points of that type. A null filter already returns true in Matches, so
            // IndexOf is never called with null.
            return Matches(filterString) ||
                   SelectedDataPointType.LocalizedDatapointType.IndexOf(filterString, StringComparison.OrdinalIgnoreCase) >=
                   0;
        }


        /// <summary>
        /// Each call rebuilds both the URN list and the type view models from the provider's
        /// current definitions.
        /// </summary>
        public async Task<ICollection<IDataPointDefinition>> LoadDataPointDefinitions()
        {
            IEnumerable<IDataPointDefinition> definitions =
                await this.packageDefinitionProvider.GetDataPointCollectionAsync(Model);

            // Only definitions whose URN appears in AllowedInternalDataPointTypes are kept for the
            // type choices.
            IDataPointDefinition[] filteredDataPoints =
                definitions.Where(
                                  d =>
                                  AllowedInternalDataPointTypes.Contains(d.Urn)).ToArray();

            // The URNs keep the provider's order; only the view models built below are sorted.
            this.datapointTypes = filteredDataPoints.Select(datapointType => datapointType.Urn).ToList();
            OnPropertyChanged(() => DataPointTypes);


            // Builds one type view model per allowed URN, sorted by localized name so the list is
            // alphabetical. ToArray fixes the order that SelectedDataPointType's First fallback
            // relies on.
            this.localizedDataPointTypeViewModels = this.DataPointTypes
                                                        .Select(dpt => this.dataPointTypeViewModelCreator(dpt, Model))
                                                        .OrderBy(localizedDatapointType
                                                                 => localizedDatapointType.LocalizedDatapointType)
                                                        .ToArray();
            OnPropertyChanged(() => DataPointTypeViewModelCollection);

            // The selected item is looked up in the collection assigned just above, so it is
            // raised only after that collection exists.
            OnPropertyChanged(() => SelectedDataPointtypeViewModel);

            // The filtered definitions become the result wrapped by dataPointDefinitions, which
            // Update searches by URN.
            return filteredDataPoints;
        }

        private void Update(string datapointTypeUrn)
        {
            // Single throws if no loaded definition has this URN or if two share it, and nothing
            // in the model changes in that case.
            this.dataPointFactory.UpdateByDefinition(Model,
                                                     this.dataPointDefinitions.Result.Single(
                                                                                             def =>
                                                                                             def.Urn == datapointTypeUrn));
        }


        /// <summary>
        /// Re-raises every property that depends on the model's type URN, so the type selectors,
        /// tooltip and range refresh together.
        /// </summary>
        private void RaiseTypeUrnChanges(IDataPointModel obj)
        {
            OnPropertyChanged(() => DataPointTypeUrn);
            OnPropertyChanged(() => SelectedDataPointType);
            OnPropertyChanged(() => Tooltip);
            OnPropertyChanged(() => LocalizedRange);
            OnPropertyChanged(() => SelectedDataPointtypeViewModel);
        }

        #endregion

        #region   Internal members

        /// <summary>
        /// The comparison is exact and case-sensitive, because Contains uses default string
        /// equality.
        /// </summary>
        private static readonly IEnumerable<string> AllowedInternalDataPointTypes =
            new[]
                {
                    "de.selsatia.schema.datapoints.Binary",
                    "de.selsatia.schema.datapoints.Byte",
                    "de.selsatia.schema.datapoints.Date",
                    "de.selsatia.schema.datapoints.DateTime",
                    "de.selsatia.schema.datapoints.DWord",
                    "de.selsatia.schema.datapoints.Float",
                    "de.selsatia.schema.datapoints.Integer",
                    "de.selsatia.schema.datapoints.String",
                    "de.selsatia.schema.datapoints.Time",
                    "de.selsatia.schema.datapoints.Word",
                    "de.selsatia.schema.datapoints.TimeSpan"
                };

        private readonly IDataPointModelFactory dataPointFactory;
        /// <summary>
        /// Wraps the load started in the constructor; Update reads its Result.
        /// </summary>
        private readonly NotifyTaskCompletion<ICollection<IDataPointDefinition>> dataPointDefinitions;
        private readonly IPackageDefinitionProvider packageDefinitionProvider;
        private readonly Func<string, IDataPointModel, IDataPointTypeViewModel> dataPointTypeViewModelCreator;
        /// <summary>
        /// Assigned only by LoadDataPointDefinitions, in localized-name order.
        /// </summary>
        private ICollection<IDataPointTypeViewModel> localizedDataPointTypeViewModels;
        private ICollection<string> datapointTypes;

        #endregion
    }
}
