/*
 * Wraps one structure item as a searchable row with name, location, category, type and sub-type,
 * plus open, delete, rename and sidebar commands. The constructor stores the services and wires
 * the commands, then Initialize fills in the values. Locations and channel or sub-component tiles
 * take their location from a parent found through their Id; any other item takes it from its
 * IsLocatedIn association. Observers registered on this instance keep the values current. When the
 * associated location collection changes, Initialize runs again and rebuilds all of its observers.
 */
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Buildings.ViewModel;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Selsatia.Sollemex.Core.Ui.Interfaces.Buildings;
using Selsatia.Sollemex.Core.Ui.Interfaces.Channels;
using Selsatia.Sollemex.Core.Ui.Interfaces.Components;
using Selsatia.Sollemex.Universal.Types;
using ILocatedItemViewModel = Selsatia.Sollemex.Core.Contracts.ILocatedItemViewModel;
using IBuildingZoomViewModel = Selsatia.Sollemex.Core.Contracts.IBuildingZoomViewModel;

namespace Selsatia.Sollemex.Core.Ui.Buildings
{
    public class LocatedItemViewModel : NotifyBindableBase, ILocatedItemViewModel
    {
        /// <summary>
        /// Shown until a location is found; the channel branch of Initialize also compares against
        /// it to tell whether the sub-component lookup found anything.
        /// </summary>
        private const string LocationDefault = "-";

        private readonly IRepositoryFactory repositoryFactory;

        private readonly IBuildingStructureExtractor buildingStructureExtractor;

        private readonly INavigationRequestPerformer navigationRequestPerformer;

        private readonly IBuildingSideBarViewModel buildingSideBarViewModel;

        /// <summary>
        /// The entity behind the row: it supplies Id, category and type, and its associated
        /// location.
        /// </summary>
        private readonly IEntityModel model;
        private readonly ISetCategoryAndTypeService setCategoryAndTypeService;

        public LocatedItemViewModel(IStructureItem viewModel, IEntityModel model, IRepositoryFactory repositoryFactory,
            IBuildingZoomViewModel buildingZoomViewModel, IBuildingStructureExtractor buildingStructureExtractor,
            INavigationRequestPerformer navigationRequestPerformer,
            IBuildingSideBarViewModel buildingSideBarViewModel, IFocusSelectionBuffer selectionBuffer,
            ISetCategoryAndTypeService setCategoryAndTypeService)
        {
            this.model = model;
            this.setCategoryAndTypeService = setCategoryAndTypeService;
            this.ViewModel = viewModel;
            this.navigationRequestPerformer = navigationRequestPerformer;
            this.buildingSideBarViewModel = buildingSideBarViewModel;

            this.repositoryFactory = repositoryFactory;

            this.buildingStructureExtractor = buildingStructureExtractor;

            // Set before Initialize, so the channel-tile fallback and Matches have a value even
            // when no location is ever found.
            this.Location = LocatedItemViewModel.LocationDefault;

            // Default sidebar command; Initialize replaces it for location items with one that
            // also refreshes the building sidebar.
            this.ShowSidebar = this.ViewModel.ShowDetailsCommand;

            // Enabled only while the wrapped item reports IsDeletable; the deletion goes through
            // the zoom view model as a one-element array.
            this.Delete = new RelayCommand(async _ => { await buildingZoomViewModel.DeleteItems(new[] { this.ViewModel as IViewModel }); }, _ => this.ViewModel.IsDeletable, false);

            // Renaming here only writes the item's Id into the selection buffer. It is enabled
            // only when the wrapped item has a rename command that can execute with the same
            // parameter.
            this.Rename = new RelayCommand(_ =>
            {
                selectionBuffer.Id = ((IViewModel)this.ViewModel).Id;
            }, param => this.ViewModel.RenameCommand != null && this.ViewModel.RenameCommand.CanExecute(param), false);

            this.Name = viewModel.Name;

            // Runs last because it reads the model, services and view model stored above.
            this.Initialize();
        }

        public IIdObject Id { get; private set; }

        public string Name
        {
            get => this.Get<string>(nameof(this.Name));
            private set => this.Set(value, nameof(this.Name));
        }

        public string Location
        {
            get => this.Get<string>(nameof(this.Location));
            private set => this.Set(value, nameof(this.Location));
        }

        public string Category
        {
            get => this.Get<string>(nameof(this.Category));
            private set => this.Set(value, nameof(this.Category));
        }

        public string Type
        {
            get => this.Get<string>(nameof(this.Type));
            private set => this.Set(value, nameof(this.Type));
        }

        public string SubType
        {
            get => this.Get<string>(nameof(this.SubType));
            set => this.Set(value, nameof(this.SubType));
        }

        /// <summary>
        /// A new command is built on each read; it navigates to the Id set in Initialize.
        /// </summary>
        public ICommand Open => new RelayCommand(ignored => { this.NavigateToId(this.Id); }, false);

        public ICommand Delete { get; }

        public ICommand Rename { get; }

        public ICommand ShowSidebar { get; private set; }

        public IStructureItem ViewModel { get; }

        public T GetModel<T>() where T : class
        {
            return this.model as T;
        }

        /// <summary>
        /// Case-insensitive substring test on name, location, category and type, stopping at the
        /// first hit. For example, "flo" matches a row whose Location is "Floor 1". Name, Category
        /// and Type are skipped while null, and SubType is never searched.
        /// </summary>
        public bool Matches(string filterText)
        {
            if (this.Name != null && this.Name.ToLower().Contains(filterText.ToLower()))
            {
                return true;
            }

            if (this.Location.ToLower().Contains(filterText.ToLower()))
            {
                return true;
            }

            if (this.Category != null && this.Category.ToLower().Contains(filterText.ToLower()))
            {
                return true;
            }

            return this.Type != null && this.Type.ToLower().Contains(filterText.ToLower());
        }

        private static string GetLocalizedType(UiTypeEnum uiType)
        {
            // The enum becomes text through the value converter in the current UI culture.
            return new EnumValueToLocalizedTextConverter().Convert(uiType, typeof(string), null, System.Globalization.CultureInfo.CurrentUICulture) as string;
        }

        private void GetSubType(ILocationViewModel locationModel)
        {       
            // Clearing first makes the next assignment a change from null whenever the new value
            // is not null.
            this.SubType = null;
            // A location uses its enum sub-type name, and any other item falls back to Type. That
            // is why Initialize calls this after SetCategoryAndType.
            this.SubType = locationModel?.SubType.ToString() ?? this.Type;
        }

        private void Initialize()
        {
            // Initialize can run again from LocationChanged, so the previous run's observers are
            // disposed first instead of piling up.
            this.WeakEventListenerCollection.DisposeItemsAndClear();

            PropertyObserverFactory
                .CreateStatic(this.ViewModel, () => this.ViewModel.Name, vm => { this.Name = vm.Name; })
                .Register(this);
            setCategoryAndTypeService.SetCategoryAndType(model, category => { Category = category; }, type => { Type = type; },
                this);
            this.Id = this.model.Id;
            ILocationViewModel locationViewModel = this.ViewModel as ILocationViewModel;
            IChannelTileViewModel channelTileViewModel = this.ViewModel as IChannelTileViewModel;
            ISubComponentTileViewModel subComponentTileViewModel = this.ViewModel as ISubComponentTileViewModel;
            this.GetSubType(locationViewModel);
            // Only one branch runs, and the order decides it: an item that is both a location and
            // a tile is treated as a location.
            if (locationViewModel != null)
            {
                // Type also follows the model's UiType as localized text whenever it changes.
                PropertyObserverFactory
                    .CreateStatic(locationViewModel.Model, () => locationViewModel.Model.UiType, this.SetType)
                    .Register(this);

                this.SetLocationFromParent<ILocationModel>(locationViewModel.Model);

                this.ShowSidebar = new RelayCommand(regionName =>
                {
                    this.ShowBuildingSidebar(locationViewModel, regionName);
                }, false);
            }
            else if (channelTileViewModel != null)
            {
                this.SetLocationFromParent<ISubComponentModel>(channelTileViewModel.Model);
                // A channel first looks for a parent sub-component; while Location is still the
                // placeholder, it tries a parent component.
                if (this.Location.Equals(LocatedItemViewModel.LocationDefault))
                {
                    this.SetLocationFromParent<IComponentModel>(channelTileViewModel.Model);
                }
            }
            else if (subComponentTileViewModel != null)
            {
                this.SetLocationFromParent<IComponentModel>(subComponentTileViewModel.Model);
            }
            else
            {
                this.SetLocationFromAssociation(this.model);
            }
        }

        private void ShowBuildingSidebar(ILocationViewModel locationViewModel, object regionName)
        {
            // Runs the item's own details command with the region name, then refreshes the sidebar
            // with only this item.
            locationViewModel.ShowDetailsCommand.Execute(regionName);
            buildingSideBarViewModel.RefreshSideBarValues(new System.Collections.Generic.List<IViewModel> { locationViewModel });
        }

        private void NavigateToId(IIdObject id)
        {
            // Navigation first steps back in history to the "KnxContainer" entry, then follows the
            // requests from there to the target.
            this.navigationRequestPerformer.MoveBackIntoHistoryTo("KnxContainer");
            var requests = this.buildingStructureExtractor.GetNavigationRequestsToTarget(id);
            this.navigationRequestPerformer.PerformNavigation(requests);
        }

        private void SetLocationFromAssociation(IEntityModel entity)
        {
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                // The repository lives only for this lookup, but the returned collection stays
                // observed afterwards.
                var locations = repository.GetAssociatedEntities<ILocationModel>(entity, QualifiedNames.Associations.IsLocatedIn);
                if (locations != null)
                {
                    new CollectionObserverFactory()
                        .Observe(locations)
                        .OnChangeDo(this.LocationChanged)
                        .Register(this);

                    // With no associated location, FirstOrDefault yields null and Location stays
                    // unchanged.
                    this.SetLocation(locations.FirstOrDefault());
                }
            }
        }

        private void LocationChanged(NotifyCollectionChangedEventArgs obj)
        {
            // Removals are ignored; adds, replaces, moves and resets rebuild everything through
            // Initialize.
            if (obj.Action != NotifyCollectionChangedAction.Remove)
            {
                this.Initialize();
            }
        }

        private void SetLocation<T>(T location) where T : class, IEntityModel
        {
            if (location != null)
            {
                // Because && binds tighter than ||, this accepts a non-Group location, or any
                // component or sub-component. A group location or other entity leaves Location
                // unchanged.
                if (location is ILocationModel m && m.SubType != TypedElementSubTypeEnum.Group || location is IComponentModel || location is ISubComponentModel)
                {
                    this.Location = location.EntityName;
                    // Follows later renames of the chosen location.
                    PropertyObserverFactory.CreateStatic(location, () => location.EntityName,
                            a => { this.Location = location.EntityName; })
                        .Register(this);
                }
            }
        }

        private void SetLocationFromParent<T>(IServiceObject entity) where T : class, IEntityModel
        {
            // Without an Id there is no parent to derive, so Location stays as it was.
            if (entity.Id == null)
                return;

            using (var repository = this.repositoryFactory.CreateRepository())
            {
                // The parent is looked up by the parent id derived from the entity's own Id; a
                // null result changes nothing.
                var result = repository.GetById<T>(entity.Id.GetParentIdObject());

                if (result != null)
                    this.SetLocation(result);
            }
        }

        private void SetType(ILocationModel locationModel)
        {
            this.Type = GetLocalizedType(locationModel.UiType);
        }
    }
}
