/*
 * Builds a selectable list of location and function entries for a datapointview parameter and
 * writes the chosen entry's storage value back into the model. The constructor fills Items from
 * InitializeLocalizationValues. That method asks the filter service for matching datapointviews
 * and resolves each one to a URN, a hosting function and its locations. It yields a blank entry
 * first, then one entry per distinct location and function pair. Observers registered during that
 * pass keep Items in step with the function collection and with each function's location
 * collection: adds and removes are applied one by one, and other changes rebuild the list.
 * SelectedItem follows the model's Value through a property observer, and DoUpdateExecute copies
 * the selection into the model before the base update runs.
 */
namespace Selsatia.Sollemex.Core.Ui.Parameter.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Data;

    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Buildings;
    using Selsatia.Sollemex.Core.Contracts.Channel;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.Core.Contracts.Package;
    using Selsatia.Sollemex.Core.Contracts.Parameter;
    using Selsatia.Sollemex.Core.Contracts.User.Model;
    using Selsatia.Sollemex.Core.Contracts.User.Service;
    using Selsatia.Sollemex.Core.Ui.Parameter.Models;
    using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Extensions;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Logging;
    using Selsatia.Sollemex.Universal.Types;

    using log4net;

    using Telerik.Windows.Controls;

    using CollectionExtensions = Selsatia.Sollemex.Universal.Extensions.CollectionExtensions;
    using RelayCommand = Selsatia.Sollemex.Universal.RelayCommand;

    public partial class ParameterDatapointviewViewModel : ParameterViewModelBase
    {
        /// <summary>
        /// Receives the errors logged when a matching datapointview cannot be resolved to a URN, a
        /// hosting function or a location collection.
        /// </summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ParameterDatapointviewViewModel));

        /// <summary>
        /// Holds the same object as the base Model, typed as IParameterDatapointviewModel; the
        /// constructor throws unless the model has this type, so in a constructed instance it is
        /// set.
        /// </summary>
        private readonly IParameterDatapointviewModel castedModel;

        private readonly IParameterDatapointviewFilterService parameterDatapointviewFilterService;
        private readonly IEntityAddressingScheme addressingScheme;
        private readonly IFunctionService functionService;
        private readonly IUserService userService;
        /// <summary>
        /// Creates list entries; it is called with null, null and an empty string for the blank
        /// entry, and with location, function and URN for every other entry.
        /// </summary>
        private readonly Func<ILocationModel, IFunctionModel, string, IDatapointviewListItemNotifyViewModel> datapointviewListItemNotifyViewModelCreator;

        /// <summary>
        /// Backing field for SelectedItem; while it is null, the getter fills it from the model
        /// value.
        /// </summary>
        private IDatapointviewListItemNotifyViewModel selectedItem;

        public ParameterDatapointviewViewModel(
            IParameterHostBaseModel parameterHostModel,
            IParameterModel model,
            IParameterService parameterService,
            IRepresentationService representationService,
            Lazy<IPackageParameterHostBaseModel> localizedPackageParameterHostModel,
            IPackageVariableResolver packageVariableResolver,
            Func<IDialogBase> messageDialogCreator,
            IParameterDatapointviewFilterService parameterDatapointviewFilterService,
            IEntityAddressingScheme addressingScheme,
            IFunctionService functionService,
            Func<ILocationModel, IFunctionModel, string, IDatapointviewListItemNotifyViewModel> datapointviewListItemNotifyViewModelCreator,
            IUserService userService,
            IPackageParameterFinder packageParameterFinder)
            : base(parameterHostModel, model, parameterService, representationService, localizedPackageParameterHostModel, packageVariableResolver, messageDialogCreator, packageParameterFinder)
        {
            this.parameterDatapointviewFilterService = parameterDatapointviewFilterService;
            this.addressingScheme = addressingScheme;
            this.functionService = functionService;
            this.datapointviewListItemNotifyViewModelCreator = datapointviewListItemNotifyViewModelCreator;
            this.userService = userService;

            // Initialize Commands
            this.UpdateCommand = new RelayCommand(this.DoUpdateExecute, this.CanUpdate);

            // Initialize Collections
            this.Items = new SelsatiaObservableCollection<IDatapointviewListItemNotifyViewModel>(
                this.InitializeLocalizationValues(parameterHostModel, model));

            // The UI binds to this default view through LocalizedValues; the Name sort orders what
            // is shown without reordering Items, and if no view is returned, LocalizedValues stays
            // null.
            var grouping = CollectionViewSource.GetDefaultView(this.Items);

            if (grouping != null)
            {
                grouping.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));

                this.LocalizedValues = grouping;
            }

            // CreateObservations reads castedModel, so it can only run after the cast succeeds;
            // any other model type ends construction with InvalidCastException.
            if (model is IParameterDatapointviewModel castedParamModel)
            {
                this.castedModel = castedParamModel;

                this.CreateObservations();
            }
            else
            {
                throw new InvalidCastException("'" + this.Model.GetType().Name + "' could not be casted into a ParameterDatapointviewModel.");
            }
        }

        /// <summary>
        /// The getter resolves a default entry the first time it is read, and the setter raises
        /// PropertyChanged on every assignment, even when the value is unchanged.
        /// </summary>
        public IDatapointviewListItemNotifyViewModel SelectedItem
        {
            get
            {
                return this.selectedItem ?? (this.selectedItem = this.GetDefaultSelectedItem());
            }

            set
            {
                this.selectedItem = value;

                this.RaisePropertyChanged(nameof(this.SelectedItem));
            }
        }

        public SelsatiaObservableCollection<IDatapointviewListItemNotifyViewModel> Items { get; }

        public ICollectionView LocalizedValues { get; }

        public override string ValueTooltip => null;

        /// <summary>
        /// Called from the model value observer and after list changes; deriving the selection from
        /// the model again replaces any choice the user has not yet saved.
        /// </summary>
        protected override void UpdateValueProperty()
        {
            this.SelectedItem = this.GetDefaultSelectedItem();
        }

        protected override bool CanUpdate(object param)
        {
            return true;
        }

        /// <summary>
        /// The value is read through a hard cast to GenericParameterDatapointviewModel, so this
        /// method requires that concrete type; the service's message is kept in ActionMessage, and
        /// a changed notification follows.
        /// </summary>
        protected override void AdoptValueForHosts<THost>(params THost[] hosts)
        {
            this.ActionMessage = this.ParameterService.UpdateParameterValue(
                hosts,
                this.Model,
                ((GenericParameterDatapointviewModel)this.Model).Value,
                this.Model.Adoptable);

            this.OnNotification(new NotifyActionPerformedEventArgs(NotifyActionPerformedEventArgs.ActionNameEnum.changed));
        }

        /// <summary>
        /// When the model's Value changes from anywhere, the selection moves to the entry whose
        /// StorageValue matches the new value.
        /// </summary>
        private void CreateObservations()
        {
            PropertyObserverFactory.CreateStatic(
                    this.castedModel,
                    nameof(this.castedModel.Value),
                    changedModel => this.UpdateValueProperty())
                .Register(this);
        }

        /// <summary>
        /// The first entry whose StorageValue equals the model value wins, and with no match the
        /// blank entry is chosen; for example, a model Value X with no entry for X selects the
        /// blank entry. SingleOrDefault throws if more than one entry has an empty StorageValue.
        /// </summary>
        private IDatapointviewListItemNotifyViewModel GetDefaultSelectedItem()
        {
            return this.Items.FirstOrDefault(value => value.StorageValue == this.castedModel.Value)
                ?? this.Items.SingleOrDefault(value => value.StorageValue == string.Empty);

        }

        /// <summary>
        /// The blank entry is yielded on every pass, even when the parameter is not a generic
        /// datapointview model; if GetFunctions returns null, the pass ends after the blank entry
        /// and no function observer is registered.
        /// </summary>
        private IEnumerable<IDatapointviewListItemNotifyViewModel> InitializeLocalizationValues(IParameterHostBaseModel parameterHost, IParameterModel parameter)
        {
            yield return this.datapointviewListItemNotifyViewModelCreator(
                null,
                null,
                string.Empty);

            if (parameter is IGenericParameterDatapointviewModel datapointviewModelParameter)
            {
                var functionModels = this.functionService.GetFunctions();

                if (functionModels == null)
                {
                    yield break;
                }

                // Registered before any location entry is yielded; the host and the typed
                // parameter are captured so that later function additions go through the same
                // filtering.
                new CollectionObserverFactory()
                    .Observe(functionModels)
                    .OnChangeDo(args => this.OnUpdateFunctions(args, parameterHost, datapointviewModelParameter))
                    .Register(this);

                foreach (var value in this.ReceiveLocalizationValues(parameterHost, datapointviewModelParameter, functionModels))
                {
                    yield return value;
                }
            }
        }

        /// <summary>
        /// Flattens the resolved datapointviews into one entry per location and function pair. For
        /// example, two datapointviews with the same function and a shared location L produce a
        /// single entry for L, carrying the first datapointview's URN.
        /// </summary>
        private IEnumerable<IDatapointviewListItemNotifyViewModel> ReceiveLocalizationValues(IParameterHostBaseModel parameterHost, IParameterDatapointviewModel datapointviewModelParameter, IEnumerable<IFunctionModel> functionModels)
        {
            var listedEntries = new List<KeyValuePair<ILocationModel, IFunctionModel>>();

            foreach (var functionDatapointview in this.ReceiveFunctionDatapointview(parameterHost, datapointviewModelParameter, functionModels))
            {
                // Each observer captures its own function and URN, so locations added later
                // produce entries with that datapointview's URN.
                new CollectionObserverFactory()
                    .Observe(functionDatapointview.Locations)
                    .OnChangeDo(args => this.OnUpdateRelatedLocations(args, functionDatapointview.Function, functionDatapointview.DatapointviewUrn))
                    .Register(this);
                
                foreach (var locationModel in functionDatapointview.Locations)
                {
                    // Items cannot serve as the duplicate check: this runs lazily inside the
                    // constructor's collection initializer, before Items is assigned, or in
                    // ReInitialize, after Items was cleared. Entries already yielded in this pass
                    // are tracked locally, so duplicates across datapointviews with the same
                    // function and location are filtered on every pass.
                    if (!listedEntries.Any(entry => locationModel.Id.Equals(entry.Key.Id) && functionDatapointview.Function.Id.Equals(entry.Value.Id)))
                    {
                        listedEntries.Add(new KeyValuePair<ILocationModel, IFunctionModel>(locationModel, functionDatapointview.Function));

                        yield return this.datapointviewListItemNotifyViewModelCreator(
                            locationModel,
                            functionDatapointview.Function,
                            functionDatapointview.DatapointviewUrn);
                    }
                }
            }
        }

        /// <summary>
        /// Each matching datapointview needs a URN, a hosting function that passes the profile
        /// check, and a location collection. A missing URN or function logs one error, missing
        /// locations log a different one, and a failed profile check skips the datapointview
        /// without logging.
        /// </summary>
        private IEnumerable<FunctionDatapointview> ReceiveFunctionDatapointview(IParameterHostBaseModel parameterHost, IParameterDatapointviewModel datapointviewModelGenericParameter, IEnumerable<IFunctionModel> functionModels)
        {
            // Distinct removes repeated datapointviews before resolution; a null Values list
            // passes a null filter array, and a null result from the service yields nothing.
            var datapointviews = this.parameterDatapointviewFilterService.ReceiveMatchingDatapointviews(functionModels, datapointviewModelGenericParameter.Values?.ToArray())?.Distinct().ToArray();

            if (datapointviews != null)
            {
                foreach (var datapointview in datapointviews)
                {
                    var datapointviewUrn = this.addressingScheme.GetUrn(datapointview);

                    if (datapointviewUrn != null)
                    {
                        var function = this.functionService.GetHostingFunction(datapointview);

                        if (function != null)
                        {
                            if (!this.CheckPossibleProfileAssociation(parameterHost, function, datapointviewUrn))
                            {
                                continue;
                            }

                            var locations = this.functionService.GetAssociatedLocations(function);

                            if (locations != null)
                            {
                                yield return new FunctionDatapointview
                                {
                                    Locations = locations,
                                    Function = function,
                                    DatapointviewUrn = datapointviewUrn
                                };

                                continue;
                            }

                            Log.Error($"Failed to create datapointview model for '{datapointview?.Id?.Uri}'.\\nCould not receive location of the hosting function.");
                            continue;
                        }
                    }

                    Log.Error($"Failed to create datapointview model for '{datapointview?.Id?.Uri}'.\\nCould not receive datapointviewUrn or hosting function.");
                }
            }
        }

        /// <summary>
        /// A user's profile offers only the functions its user has access to; any other host offers all.
        /// </summary>
        private bool CheckPossibleProfileAssociation(IParameterHostBaseModel parameterHost, IFunctionModel function, string datapointviewUrn)
        {
            // The profile's owner is found by comparing each user's associated profile Id with
            // this profile's Id, and if no user owns it, every function passes. For example, an
            // owner associated with functions F1 and F2 admits datapointviews hosted by F2 but not
            // those hosted by F3.
            if (!(parameterHost is IProfileModel profile))
            {
                return true;
            }

            var user = this.userService.GetUserBy(candidate => profile.Id.Equals(this.userService.GetAssociatedProfile(candidate)?.Id)).FirstOrDefault();
            return user == null || this.userService.GetAssociatedFunctions(user).Any(associated => associated.Id.Equals(function.Id));
        }

        private void OnUpdateRelatedLocations(NotifyCollectionChangedEventArgs args, IFunctionModel functionModel, string datapointviewUrn)
        {
            // Add and Remove change only this function's entries, while Replace, Move and Reset
            // rebuild the whole list; the selection is recomputed afterwards because the selected
            // entry may be gone.
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    var newLocations = args.NewItems.OfType<ILocationModel>().ToArray();
                    if (newLocations != null)
                    {
                        // AddNewEntries skips pairs already listed, so a location shared with
                        // another datapointview of the same function is not added twice.
                        this.AddNewEntries(functionModel, datapointviewUrn, newLocations);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    var oldLocations = args.OldItems.OfType<ILocationModel>().ToArray();
                    if (oldLocations != null)
                    {
                        // When the Remove event carries no locations, RemoveOldEntries treats the
                        // empty array as every location and drops all entries of this function.
                        this.RemoveOldEntries(functionModel, oldLocations);
                    }
                    break;
                default:
                    this.ReInitialize();
                    break;
            }

            this.SelectedItem = this.GetDefaultSelectedItem();
        }

        private void OnUpdateFunctions(NotifyCollectionChangedEventArgs args, IParameterHostBaseModel parameterHost, IParameterDatapointviewModel datapointviewModelGenericParameter)
        {
            // Added functions go through the same filter, URN, hosting-function and profile checks
            // as the first pass, removed functions lose all their entries, and any other action
            // rebuilds the list.
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    var newFunctions = args.NewItems.OfType<IFunctionModel>();
                    if (newFunctions != null)
                    {
                        // Only the added functions are filtered, and each gets its own location
                        // observer registered below.
                        var datapointviews = this.ReceiveFunctionDatapointview(parameterHost, datapointviewModelGenericParameter, newFunctions).ToArray();
                        if (datapointviews != null)
                        {
                            foreach (var virtualFunction in datapointviews)
                            {
                                var functionModel = virtualFunction.Function;
                                var datapointviewUrn = virtualFunction.DatapointviewUrn;
                                // The locations are copied before the observer is registered, and
                                // the empty-array fallback keeps AddNewEntries from receiving
                                // null.
                                var locations = virtualFunction.Locations?.ToArray() ?? Array.Empty<ILocationModel>();

                                new CollectionObserverFactory()
                                    .Observe(virtualFunction.Locations)
                                    .OnChangeDo(locationArgs => this.OnUpdateRelatedLocations(locationArgs, functionModel, datapointviewUrn))
                                    .Register(this);

                                this.AddNewEntries(functionModel, datapointviewUrn, locations);
                            }
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    var oldFunctions = args.OldItems.OfType<IFunctionModel>();
                    if (oldFunctions != null)
                    {
                        foreach (var functionModel in oldFunctions)
                        {
                            // Entries are matched with Equals against each entry's Function, and
                            // ToArray copies the matches so that Items is not changed while it is
                            // being enumerated.
                            var items = this.Items.Where(item => functionModel.Equals(item.Function)).ToArray();
                            if (items != null)
                            {
                                foreach (var item in items)
                                {
                                    this.Items.Remove(item);
                                }
                            }
                        }
                    }

                    break;
                default:
                    this.ReInitialize();
                    break;
            }

            this.SelectedItem = this.GetDefaultSelectedItem();
        }

        private void AddNewEntries(IFunctionModel functionModel, string datapointviewUrn, params ILocationModel[] locationModels)
        {
            foreach (var locationModel in locationModels)
            {
                // A pair counts as listed when both its location Id and its function Id match an
                // existing entry; new entries are appended to Items and placed by the view's Name
                // sort.
                if (!this.Items.Any(viewModel => locationModel.Id.Equals(viewModel.Location?.Id) && functionModel.Id.Equals(viewModel.Function?.Id)))
                {
                    this.Items.Add(this.datapointviewListItemNotifyViewModelCreator(locationModel, functionModel, datapointviewUrn));
                }
            }
        }

        private void RemoveOldEntries(IFunctionModel functionModel, params ILocationModel[] locationModels)
        {
            // An empty location list removes every entry of the function, and a non-empty list
            // removes only entries whose Location it contains. For example, with function F listed
            // at L1 and L2, removing L1 leaves only the L2 entry.
            var itemsToRemove = this.Items.Where(
                value => functionModel.Equals(value.Function) && (locationModels.IsEmpty() || locationModels.Contains(value.Location))).ToArray();
            foreach (var itemToRemove in itemsToRemove)
            {
                this.Items.Remove(itemToRemove);
            }
        }

        private void ReInitialize()
        {
            // Removing the collection listeners drops every function and location observer before
            // rebuilding, because InitializeLocalizationValues registers them again; skipping this
            // would stack duplicate handlers that each add or remove entries. The property
            // observers of the model value and the OBVOBEX hint stay.
            this.WeakEventListenerCollection.OfType<IWeakCollectionChangeHandler>().ToArray().ForEach(handler => this.WeakEventListenerCollection.Remove(handler));

            // The blank entry is cleared and created again, and the selection is not updated here
            // because both callers recompute it afterwards.
            this.Items.Clear();
            // ToArray runs the whole iterator, including the registration of the new observers,
            // before any entry is added back to Items.
            this.InitializeLocalizationValues(this.HostModel, this.Model).ToArray()?.ForEach(this.Items.Add);
        }

        private void DoUpdateExecute(object obj)
        {
            // The base update runs only when the selection differs from the model value, so
            // repeating the command without a change does nothing; with no explicit choice, the
            // getter's default entry is used.
            if (this.castedModel.Value != this.SelectedItem.StorageValue)
            {
                this.castedModel.Value = this.SelectedItem.StorageValue;

                this.UpdateExecute(obj);
            }
        }

        /// <summary>
        /// Carries one resolved datapointview: its URN, its hosting function and the live location
        /// collection that gets observed for changes.
        /// </summary>
        private class FunctionDatapointview
        {
            public IFunctionModel Function { get; set; }

            public IObservableCollection<ILocationModel> Locations { get; set; }

            public string DatapointviewUrn { get; set; }
        }
    }
}
