/*
 * Sidebar view model for one alarm component, exposing the zones and locations tied to its model,
 * the security area among those zones, the component category and a command that saves the channel
 * with a history entry. Locations are loaded and observed in the constructor, while zones load
 * lazily on the first read of AssociatedZones. When the location collection changes, the lazy zone
 * loader is replaced and change notifications for AssociatedZones and SelectedSecurityArea are
 * raised, so the bound view reloads zones and recomputes the security area. Dispose clears both
 * collections before the base class disposes.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.FeatureToggles;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Types;
using Prism.Interactivity.InteractionRequest;
using Selsatia.Sollemex.Interactivity.DialogHelper;

namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel.Components
{
    public class AlarmComponentSidebarViewModelBase<TModel, TChannelModel> : AlarmComponentViewModelBase<TModel, TChannelModel>,
        IAlarmComponentSidebarViewModelBase<TModel, TChannelModel>
        where TModel : class, IAlarmComponentModel
        where TChannelModel : class, IChannelModel
    {
        /// <summary>
        /// Loaded once in the constructor; holds null when the alarm component service returns no
        /// collection.
        /// </summary>
        private readonly IObservableCollection<ILocationModel> associatedLocations;
        private readonly IMultiBindingHistoryKeyHandler multiBindingHistoryKeyHandler;
        /// <summary>
        /// Not readonly because UpdateComponentModelsLocation swaps in a new Lazy; each swap
        /// reloads zones and registers another observer on the first read after it.
        /// </summary>
        private Lazy<IObservableCollection<IZoneModel>> associatedZones;

        public AlarmComponentSidebarViewModelBase(TModel model, TChannelModel channelModel, IAlarmComponentService alarmComponentService, IChannelService channelService, IZoneService zoneService, InteractionRequest<DialogConfirmation> dialogConfirmationInteractionRequest, IPropertyValidator nameValidator, ISetCategoryAndTypeService setCategoryAndTypeService, IAlarmComponentDefinitionMapper componentDefinitionMapper, IMultiBindingHistoryKeyHandler historyKeyHandler) : base(model, channelModel, alarmComponentService, channelService, nameValidator, componentDefinitionMapper)
        {
            multiBindingHistoryKeyHandler = historyKeyHandler;
            ZoneService = zoneService;
            DialogConfirmationInteractionRequest = dialogConfirmationInteractionRequest;
            // No zones are fetched here; LoadAssociatedZonesProperty runs on the first read of
            // AssociatedZones.
            associatedZones = new(LoadAssociatedZonesProperty);
            associatedLocations = LoadAssociatedLocationsProperty();
            // Only the category callback stores anything; the type passed back by the service is
            // discarded.
            setCategoryAndTypeService.SetCategoryAndType(model, category => Category = category, type => { }, this);
            SaveCommand = new RelayCommand(SaveAndUpdateChannelModel);
        }

        public IObservableCollection<IZoneModel>? AssociatedZones => associatedZones.Value;

        public InteractionRequest<DialogConfirmation> DialogConfirmationInteractionRequest
        {
            get => Get<InteractionRequest<DialogConfirmation>>(nameof(DialogConfirmationInteractionRequest));
            private set => Set(value, nameof(DialogConfirmationInteractionRequest));
        }

        /// <summary>
        /// Computed on every read: the first zone whose subtype is SecurityArea, or null if the
        /// zone collection is null or has no such zone. The view learns of changes only through
        /// UpdateSelectedSecurityArea.
        /// </summary>
        public IZoneModel? SelectedSecurityArea => AssociatedZones?.FirstOrDefault(az => az.SubType.Equals(TypedElementSubTypeEnum.SecurityArea));

        /// <summary>
        /// True, meaning the name cannot be edited, whenever the feature toggle is off; the toggle
        /// is read on each access.
        /// </summary>
        public bool LogicalNameReadOnly => !FeatureToggle.Instance["LogicalNameIsEditable"];

        /// <summary>
        ///     Holds an string property for a channels category.
        /// </summary>
        public string Category
        {
            get => Get<string>(nameof(Category));
            set => Set(value);
        }

        public ICommand SaveCommand { get; }

        protected IZoneService? ZoneService { get; }

        public override void Dispose()
        {
            // Clear is called only when the collection is the concrete
            // SelsatiaObservableCollection. Null collections and other implementations are
            // skipped.
            if (AssociatedZones is SelsatiaObservableCollection<IZoneModel> zones)
            {
                zones.Clear();
            }

            if (associatedLocations is SelsatiaObservableCollection<ILocationModel> locations)
            {
                locations.Clear();
            }

            base.Dispose();
        }

        private void SaveAndUpdateChannelModel(object commandParameter)
        {
            var changeLogType = "ChangeLogUpdatedComponent";
            // The history entry is built from the channel model, the command parameter and the
            // change-log key, then saved together with the channel.
            var historyElement = multiBindingHistoryKeyHandler.GetHistoryKeyAndValues(ChannelModel, commandParameter, changeLogType);
            ChannelService.UpdateAndSaveChannel(ChannelModel, historyElement);
        }

        private void UpdateSelectedSecurityArea(NotifyCollectionChangedEventArgs obj)
        {
            // Change notification is raised on every zone change, including when the last
            // security area is removed.
            this.RaisePropertyChanged(() => SelectedSecurityArea, RaisePropertyChanged);
        }

        private IObservableCollection<IZoneModel>? LoadAssociatedZonesProperty()
        {
            // Zones are looked up from the component model's location.
            IObservableCollection<IZoneModel>? zonesCollection = ZoneService.GetAssociatedZonesByItsLocation<IZoneModel>(Model);

            if (zonesCollection is null)
            {
                return null;
            }

            // The observer is registered with this view model as owner, so any change to the zone
            // collection re-raises SelectedSecurityArea.
            new CollectionObserverFactory().Observe(zonesCollection).OnChangeDo(UpdateSelectedSecurityArea).Register(this);

            return zonesCollection;
        }

        private IObservableCollection<ILocationModel>? LoadAssociatedLocationsProperty()
        {
            IObservableCollection<ILocationModel>? locationsCollection = AlarmComponentService.GetAssociatedLocations(Model);

            if (locationsCollection is null)
            {
                return null;
            }

            // Any change to the locations triggers UpdateComponentModelsLocation, which rebuilds
            // the zone loader.
            new CollectionObserverFactory().Observe(locationsCollection).OnChangeDo(UpdateComponentModelsLocation).Register(this);

            return locationsCollection;
        }

        private void UpdateComponentModelsLocation(NotifyCollectionChangedEventArgs obj)
        {
            // refresh associated zones
            associatedZones = new Lazy<IObservableCollection<IZoneModel>>(LoadAssociatedZonesProperty);
            // The zones are reloaded on the next read of AssociatedZones by the bound view.
            this.RaisePropertyChanged(() => AssociatedZones, RaisePropertyChanged);
            // Raised after the zones notification, so a view that re-reads SelectedSecurityArea
            // triggers the zone reload and sees zones for the new location.
            UpdateSelectedSecurityArea(obj);
        }
    }
}
