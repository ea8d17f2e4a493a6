/*
 * Serves as the view model for an internal data point, where the user picks one type from a fixed
 * set of schema data point types and the chosen definition is pushed into the model. The
 * constructor starts loading the package's data point definitions without awaiting them. The load
 * keeps only the allowed URNs and builds localized type view models sorted by name, so the type
 * collections stay null until it finishes. Setting either selection property looks up the matching
 * definition, has the producer update the model and runs the save command. Observers on the
 * model's URN, name and default value raise change notifications so bound views follow edits made
 * to the model.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using Prism.Events;
using Resources = Selsatia.Sollemex.Resources.Resources;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.ViewModels
{
    public partial class InternalDataPointViewModelBase
            : GeneralDataPointViewModelBase<IInternalDataPointModel>, IInternalDataPointViewModel
    {
        /// <summary>
        /// Only definitions whose URN appears here survive LoadDataPointDefinitions, so a new
        /// internal type must be added to this list. The match is exact, case-sensitive string
        /// equality.
        /// </summary>
        private static readonly IEnumerable<string> AllowedInternalDataPointTypes = new[]
            {
                "de.selsatia.schema.datapoints.Binary",
                "de.selsatia.schema.datapoints.Byte",
                "de.selsatia.schema.datapoints.Date",
                "de.selsatia.schema.datapoints.DateTime",
                "de.selsatia.schema.datapoints.DWord",
                "de.selsatia.schema.datapoints.QWord",
                "de.selsatia.schema.datapoints.Int64",
                "de.selsatia.schema.datapoints.Float",
                "de.selsatia.schema.datapoints.Integer",
                "de.selsatia.schema.datapoints.String",
                "de.selsatia.schema.datapoints.Time",
                "de.selsatia.schema.datapoints.Word",
                "de.selsatia.schema.datapoints.TimeSpan"
            };

        private readonly IDataPointProducer dataPointProducer;
        /// <summary>
        /// Wraps the load task started in the constructor. Update reads Result from it to find the
        /// definition for a chosen URN.
        /// </summary>
        private readonly NotifyTaskCompletion<ICollection<IDataPointDefinition>> dataPointDefinitions;
        private readonly IPackageDefinitionProvider packageDefinitionProvider;
        private readonly Func<string, IDataPointModel, IDataPointTypeViewModel> dataPointTypeViewModelCreator;

        /// <summary>
        /// Both this and datapointTypes are read by bound properties; LoadDataPointDefinitions fills
        /// them, so they stay null until the definitions are loaded.
        /// </summary>
        private ICollection<IDataPointTypeViewModel> localizedDataPointTypeViewModels;

        /// <summary>
        /// Holds the URNs of the allowed definitions in the order the provider returned them,
        /// unsorted, unlike the type view models.
        /// </summary>
        private ICollection<string> datapointTypes;

        protected InternalDataPointViewModelBase(IInternalDataPointModel model,
                                                 IPackageDefinitionProvider packageDefinitionProvider,
                                                 IDragDropInfo selectedDataPointProvider,
                                                 Func<string, IDataPointModel, IDataPointTypeViewModel> dataPointTypeViewModelCreator,
                                                 IRepositoryFactory repositoryFactory,
                                                 IPropertyObserverFactory propertyObserverFactory,
                                                 IDataPointPropertiesValidator validator,
                                                 IEntityAddressingScheme entityAddressingScheme,
                                                 IDataPointProducer dataPointProducer,
                                                 IEventAggregator eventAggregator,
                                                 IAsyncResultNotifier resultNotifier,
                                                 Func<IDataPointModel, IDataPointLocalizationViewModel> dataPointLocalizationViewModelCreator,
                                                 IFeatureService featureService,
                                                 IKnx2GdsTypeMapper knx2GdsTypeMapper,
                                                 IGroupAddressStyleService groupAddressStyleService,
                                                 IGroupAddressStyleObserverFactory groupAddressStyleObserverFactory)
            : base(repositoryFactory,
                   validator,
                   model,
                   entityAddressingScheme,
                   dataPointLocalizationViewModelCreator,
                   eventAggregator,
                   resultNotifier,
                   featureService,
                   knx2GdsTypeMapper,
                   dataPointProducer,
                   groupAddressStyleService)
        {
            this.packageDefinitionProvider = packageDefinitionProvider;
            this.dataPointTypeViewModelCreator = dataPointTypeViewModelCreator;
            this.dataPointProducer = dataPointProducer;

            // The task is not awaited, so DataPointTypes and DataPointTypeViewModelCollection are
            // filled later and announced through the notifications raised inside
            // LoadDataPointDefinitions.
            dataPointDefinitions = new NotifyTaskCompletion<ICollection<IDataPointDefinition>>(LoadDataPointDefinitions());
            SelectionProvider = selectedDataPointProvider;

            // Keeps DisplayName equal to the entity name and registers the observer with this view
            // model as its host.
            PropertyObserverFactory.CreateStatic(Model,
                                                 () => Model.EntityName,
                                                 ignored => DisplayName = Model.EntityName,
                                                 true)
                                   .Register(this);
            // A URN change affects several derived properties at once, so all of them are raised
            // together in RaiseTypeUrnChanges.
            Observer.Add(propertyObserverFactory.Create(Model, () => Model.Urn, RaiseTypeUrnChanges));
            Observer.Add(propertyObserverFactory.Create(Model, () => Model.EntityName, obj => RaisePropertyChanged(() => DataPointName)));
            Observer.Add(propertyObserverFactory.Create(Model, () => Model.DefaultValue, obj => RaisePropertyChanged(() => DefaultValue)));
        }

        protected override FeatureEnum DataPointsCanPersistValueFeatureKey { get; } = FeatureEnum.VarDataPointsCanPersistValue;

        public IEnumerable<IDataPointTypeViewModel> DataPointTypeViewModelCollection => localizedDataPointTypeViewModels;

        public string DataPointTypeUrn
        {
            get { return Model.Urn; }
            set { Update(value); }
        }

        /// <summary>
        /// The getter returns null when no loaded view model has the model's current URN. The
        /// setter needs a non-null value whose URN matches exactly one loaded definition.
        /// </summary>
        public IDataPointTypeViewModel SelectedDataPointtypeViewModel
        {
            get
            {
                return DataPointTypeViewModelCollection
                       .FirstOrDefault(datapointTypeViewModel => datapointTypeViewModel.DataPointTypeUrn == DataPointTypeUrn);
            }

            set
            {
                Update(value.DataPointTypeUrn);
                SaveCommand.Execute(null);
            }
        }

        public override string InputOutputName => DisplayName;

        public IEnumerable<string> DataPointTypes => datapointTypes;

        /// <summary>
        /// Unlike SelectedDataPointtypeViewModel, this falls back to the first view model, which is
        /// the alphabetically first localized name, when nothing matches the URN. First throws on
        /// an empty collection.
        /// </summary>
        public IDataPointTypeViewModel SelectedDataPointType
        {
            get
            {
                IDataPointTypeViewModel slection =
                    localizedDataPointTypeViewModels.FirstOrDefault(dptvm => dptvm.DataPointTypeUrn == Model.Urn);

                return slection
                       ?? localizedDataPointTypeViewModels.First();
            }

            set
            {
                Update(value.DataPointTypeUrn);
                SaveCommand.Execute(null);
            }
        }

        /// <summary>
        /// If the provider supports typed selection, the message is built from the selected items'
        /// entity names; otherwise the provider's own message is used.
        /// </summary>
        public string DragDropMessage => SelectionProvider is ISelectionProvider<IInternalDataPointViewModel> sp
            ? sp.BuildDragDropMessage(this, m => ((IDataPointViewModel)m).Model.EntityName)
            : SelectionProvider.DragDropMessage;

        /// <summary>
        /// Returns an empty string when the name is set, otherwise the localized empty-name
        /// message.
        /// </summary>
        public string Error => !string.IsNullOrEmpty(Model.EntityName) ? string.Empty : Selsatia.Sollemex.Resources.Resources.EmptyDataPointName;

        /// <summary>
        /// For example, a data point named Pump gives "Pump | " followed by its localized type
        /// name, formatted with the invariant culture.
        /// </summary>
        public string Tooltip => string.Format(CultureInfo.InvariantCulture, "{0} | {1}", Model.EntityName, DataPointLocalization.TypeName);

        /// <summary>
        /// Performs a case-insensitive substring match on the localized type name. Because
        /// SelectedDataPointType falls back to the first type, an unmatched URN is filtered by that
        /// type's name.
        /// </summary>
        protected override bool MatchesSpecific(string filterString)
        {
            return SelectedDataPointType.LocalizedDatapointType.IndexOf(filterString, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Loads the data point definitions of the device package, keeps the allowed internal types and
        /// builds their type view models, sorted by localized name.
        /// </summary>
        private async Task<ICollection<IDataPointDefinition>> LoadDataPointDefinitions()
        {
            var definitions = await packageDefinitionProvider.GetDataPointCollectionAsync(Model);
            // Materialized once so that the filtered array is both used here and returned as the
            // task result that Update searches.
            var allowedDefinitions = definitions.Where(definition => AllowedInternalDataPointTypes.Contains(definition.Urn)).ToArray();

            datapointTypes = allowedDefinitions.Select(definition => definition.Urn).ToList();
            // Announced before the view models are built, so DataPointTypes is already filled
            // while DataPointTypeViewModelCollection is still null.
            RaisePropertyChanged(() => DataPointTypes);

            // OrderBy uses the default string comparer, so the order follows the current culture's
            // sorting of localized names.
            localizedDataPointTypeViewModels = datapointTypes.Select(CreateNewTypeViewModel)
                                                             .OrderBy(viewModel => viewModel.LocalizedDatapointType)
                                                             .ToArray();
            RaisePropertyChanged(() => DataPointTypeViewModelCollection);
            // The getter of this property depends on the collection that has just become
            // available, so it must be raised after it.
            RaisePropertyChanged(() => SelectedDataPointtypeViewModel);

            return allowedDefinitions;
        }

        private void Update(string datapointTypeUrn)
        {
            // Single throws when no definition, or more than one, has the given URN.
            IDataPointDefinition definition =
                    dataPointDefinitions.Result.Single(def => def.Urn == datapointTypeUrn);

            // If the producer changes the model's URN, the Urn observer registered in the
            // constructor calls RaiseTypeUrnChanges.
            dataPointProducer.UpdateByDefinition(Model, definition);
        }

        /// <summary>
        /// Raises every property derived from the model's URN, including the base class's
        /// LocalizedRange.
        /// </summary>
        private void RaiseTypeUrnChanges(IDataPointModel obj)
        {
            RaisePropertyChanged(() => DataPointTypeUrn);
            RaisePropertyChanged(() => SelectedDataPointType);
            RaisePropertyChanged(() => Tooltip);
            RaisePropertyChanged(() => LocalizedRange);
            RaisePropertyChanged(() => SelectedDataPointtypeViewModel);
        }
        /// <summary>
        /// Each type view model receives its URN and the same model instance.
        /// </summary>
        private IDataPointTypeViewModel CreateNewTypeViewModel(string dpt) => dataPointTypeViewModelCreator(dpt, Model);
    }
}
