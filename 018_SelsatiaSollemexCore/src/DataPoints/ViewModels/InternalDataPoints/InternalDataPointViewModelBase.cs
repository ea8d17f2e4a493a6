/*
 * Shared view model logic for internal data points that wraps an IInternalDataPointModel. The
 * constructor narrows the built-in definitions to a fixed set of type URNs and builds one
 * localized type view model per remaining type, shown through a sorted collection view. It also
 * registers observers so that model changes to the type URN, name or default value raise
 * notifications for the properties derived from them. Every type change from a setter goes through
 * Update, and only the DataPointTypeViewmodel setter then saves.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Windows.Data;

using Microsoft.Practices.Prism.Events;

using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.DataPoints.Events;
using Selsatia.Sollemex.Core.DataPoints.Interfaces;
using Selsatia.Sollemex.Core.DataPoints.Models;
using Selsatia.Sollemex.Core.Interfaces.ViewModel;
using Selsatia.Sollemex.Core.Properties;
using Selsatia.Sollemex.Core.Utility;

using Selsatia.Sollemex.Universal.Helpers;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex.Core.DataPoints.ViewModels.InternalDataPoints
{
    public class InternalDataPointViewModelBase : GeneralDataPointViewModelBase<IInternalDataPointModel>, IInternalDataPointViewModel, IDisposable
    {
        private readonly IDataPointModelFactory dataPointFactory;
        /// <summary>
        /// Deferred query over the built-in definitions, run again each time DataPointTypes or
        /// Update enumerates it. It yields only definitions whose Urn is in
        /// AllowedInternalDataPointTypes.
        /// </summary>
        private readonly IEnumerable<Definitions.DataPoint> dataPointDefinitions;
        /// <summary>
        /// Built once in the constructor with one entry per allowed type, in definition order.
        /// Sorting is applied only to the view over this list.
        /// </summary>
        private readonly List<DataPointTypeViewModel> localizedDataPointTypeViewModels;
        private readonly ICollectionView datapointtypeListCollectionView;

        /// <summary>
        /// Each definition's Urn is compared with these using exact, case-sensitive string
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

        protected InternalDataPointViewModelBase(IInternalDataPointModel model, IDefinitionsFactory definitionsFactory, IDragDropInfo selectedDataPointProvider, IDefinitionsUrnTransformer definitionsUrnTransformer, IRepositoryFactory repositoryFactory, IPropertyObserverFactory propertyObserverFactory, IDataPointPropertiesValidator validator, IDataPointUrnService dataPointUrnService, IDataPointModelFactory dataPointFactory,IEventAggregator eventAggregator)
            : base(repositoryFactory, validator, model, dataPointUrnService, definitionsUrnTransformer, eventAggregator)
        {
            this.dataPointFactory = dataPointFactory;

            var definitions = definitionsFactory.BuiltInDefinitions;

            localizedDataPointTypeViewModels = new List<DataPointTypeViewModel>();


            dataPointDefinitions = from d in definitions.GetDataPointCollection()
                                     where AllowedInternalDataPointTypes.Contains(d.Urn)
                                     select d;

            SelectionProvider = selectedDataPointProvider;

            // Five observers watch the type URN because each listed property is computed from it,
            // and each would show a stale value if the type changed without a notification.
            Observer.Add(propertyObserverFactory.Create(Model, () => Model.DataPointTypeUrn, _ => RaisePropertyChanged(() => DataPointTypeUrn)));
            Observer.Add(propertyObserverFactory.Create(Model, () => Model.DataPointTypeUrn, _ => RaisePropertyChanged(() => SelectedLocalizedDatapointtypeString)));
            Observer.Add(propertyObserverFactory.Create(Model, () => Model.DataPointTypeUrn, _ => RaisePropertyChanged(() => DataPointTypeViewmodel)));
            Observer.Add(propertyObserverFactory.Create(Model, () => Model.DataPointTypeUrn, _ => RaisePropertyChanged(() => Tooltip)));
            Observer.Add(propertyObserverFactory.Create(Model, () => Model.DataPointTypeUrn, _ => RaisePropertyChanged(() => LocalizedRange)));
            Observer.Add(propertyObserverFactory.Create(Model, () => Model.EntityName, _ => RaisePropertyChanged(() => DataPointName)));
            Observer.Add(propertyObserverFactory.Create(Model, () => Model.DefaultValue, _ => RaisePropertyChanged(() => DefaultValue)));

            foreach (var dataPointType in DataPointTypes)
            {
                localizedDataPointTypeViewModels.Add(new DataPointTypeViewModel(dataPointType, definitionsUrnTransformer));
            }
            // The default view is sorted by LocalizedDatapointType ascending, so bindings see
            // localized names alphabetically while the list keeps definition order.
            datapointtypeListCollectionView = CollectionViewSource.GetDefaultView(localizedDataPointTypeViewModels);
            datapointtypeListCollectionView.SortDescriptions.Add(new SortDescription("LocalizedDatapointType", ListSortDirection.Ascending));

        }

        public string DataPointTypeUrn
        {
            get
            {
                return Model.DataPointTypeUrn;
            }

            set
            {
                // Changes the model's type without saving, unlike the DataPointTypeViewmodel
                // setter.
                Update(value);
            }
        }

        public override string DisplayName
        {
            get { return Model.EntityName; }
        }

        public override string InputOutputName
        {
            get { return DisplayName; }
        }

        public IEnumerable<string> DataPointTypes
        {
            get { return from dp in dataPointDefinitions select dp.Urn; }
        }

        public DataPointTypeViewModel DataPointTypeViewmodel
        {
            get
            {
                // First throws if the model's type URN is not one of the allowed types, which also
                // breaks SelectedLocalizedDatapointtypeString and MatchesAdvanced.
                return (from dptvm in localizedDataPointTypeViewModels
                        where dptvm.DataPointTypeUrn == Model.DataPointTypeUrn
                        select dptvm).First();
            }

            set
            {
                Update(value.DataPointTypeUrn);
                // Save follows Update so the new type is checked and written through SaveToModel
                // when the model reports a change.
                Save();
            }
        }

        public string SelectedLocalizedDatapointtypeString {
            get
            {
                return DataPointTypeViewmodel.LocalizedDatapointType;
            }

            set
            {
                // Maps the displayed localized name back to its URN. First throws for unknown
                // text, and if two types share a localized name, the first in definition order
                // wins. No Save follows.
                Update((from dptvm in localizedDataPointTypeViewModels
                        where dptvm.LocalizedDatapointType == value
                        select dptvm).First().DataPointTypeUrn);

            }
            
        }

        public ICollectionView LocalizedDataPointTypes
        {
            get { return datapointtypeListCollectionView; }
        }
                       
        public string DragDropMessage
        {
            get
            {
                // The constructor takes SelectionProvider as IDragDropInfo. When it is also a
                // selection provider for internal data points, the message is built from entity
                // names; otherwise the provider's own message is returned.
                var provider = SelectionProvider as ISelectionProvider<IInternalDataPointViewModel>;
                if(provider!=null)
                    return provider.BuildDragDropMessage(
                        this, m=>((IDataPointViewModel)m).Model.EntityName);

                return SelectionProvider.DragDropMessage;
            }
        }
        
        public string Error
        {
            get
            {
                // A null or empty entity name yields the resource message, and any other name
                // gives an empty string.
                if (string.IsNullOrEmpty(Model.EntityName))
                {
                    return Resource.EmptyDataPointName;
                }
                return string.Empty;
            }
        }

        public string Tooltip
        {
            get { return string.Format(CultureInfo.InvariantCulture, "{0} | {1}", Model.EntityName, LocalizedValueType); }
        }

        /// <summary>
        /// Runs a case-insensitive substring test on DisplayName, so the filter "pump" matches
        /// "MainPump". A null or empty filter matches everything.
        /// </summary>
        public override bool Matches(string filterString)
        {
            // Remove search-filter if searchbox is empty
            if (string.IsNullOrEmpty(filterString))
            {
                return true;
            }
            // Check if datapoint-name contains searchstring
            return this.DisplayName.IndexOf(filterString, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        public override bool MatchesAdvanced(string filterString)
        {
           // Matches returns true for a null or empty filter, so the second IndexOf is never
           // reached with one. Otherwise the localized type name is also searched,
           // case-insensitively.
           return Matches(filterString) ||
                   SelectedLocalizedDatapointtypeString.IndexOf(filterString, StringComparison.OrdinalIgnoreCase) >= 0;
                  
        }

        protected void Save()
        {
            // The name check runs before HasErrors is read. Saving is skipped when there are
            // errors or when ModelChanged reports no change.
            GetNameError(() => DataPointName);

            if (HasErrors || !ModelChanged())
            {
                return;
            }

            SaveToModel();
        }

        private void Update(string datapointTypeUrn)
        {
            // Single throws if the URN is not among the allowed definitions or matches more than
            // one of them.
            var newDefinition = dataPointDefinitions.Single(def => def.Urn == datapointTypeUrn);
            dataPointFactory.UpdateByDefinition((IInternalDataPointModel)Model, newDefinition);
        }
    }
}
