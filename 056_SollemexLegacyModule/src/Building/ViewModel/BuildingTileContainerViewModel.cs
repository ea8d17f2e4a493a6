/*
 * Drives creation of building elements from templates. The create commands either add a child
 * under every selected typed element that accepts the template or, when nothing is selected, add
 * an element to the zoom view's location collection. CanCreateBuilding gates both creation paths,
 * and the ghost helpers choose between selected elements and the zoom view in a similar way. The
 * selection is read at execution time from the collection taken from the provider. For some
 * combinations of target count and visibility, an action message is built and published through
 * the event aggregator.
 */
namespace Sollemex.LegacyModule.Building.ViewModel
{
    #region SystemNamespace

    using System;
    using System.Linq;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows.Input;
    using System.Linq.Expressions;

    #endregion SystemNamespace

    #region LibraryNamespace

    using Microsoft.Practices.Prism.ViewModel;
    using Microsoft.Practices.Prism.Events;

    #endregion LibraryNamespace

    #region ProjectNamespace

    using Selsatia.Sollemex.Universal.Infrastructure;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
    using Selsatia.Sollemex.Universal.Types;
    using Sollemex.LegacyModule.Contracts.Building;
    using Sollemex.LegacyModule.Properties;
    using Selsatia.Sollemex.Universal.Interfaces.DragDrop;

    #endregion ProjectNamespace

    /// <summary>
    /// Provides a <see cref="IBuildingTileContainerViewModel"/>.
    /// </summary>
    public class BuildingTileContainerViewModel : NotificationObject, IBuildingTileContainerViewModel
    {
        private readonly IBuildingZoomViewModel buildingZoomViewModel;
        private readonly IBuildingTileContainerConfiguration configuration;
        private readonly ObservableCollection<IViewModel> selectedBuildingTypes;
        private readonly IEventAggregator eventAggregator;
        private readonly IAsyncResultNotifier asyncResultNotifier;
        private ILocationBase selectedLibraryItem;
        /// <summary>
        /// Not readonly because the public SetActionMessage can swap it after construction; the
        /// message methods always use the current instance.
        /// </summary>
        private IActionMessage messageProvider;

        public BuildingTileContainerViewModel(IBuildingZoomViewModel buildingZoomViewModel, IBuildingTileContainerConfiguration configuration, IActionMessage actionMessage, 
            ISelectedTreeItemViewModelCollectionProvider selectedItemProvider, IEventAggregator eventAggregator, IAsyncResultNotifier asyncResultNotifier)
        {
            this.buildingZoomViewModel = buildingZoomViewModel;
            this.configuration = configuration;
            // Holds whatever collection the provider's SelectedItems returns at construction; it
            // is never reassigned, and every command reads it at the moment it runs.
            this.selectedBuildingTypes = selectedItemProvider.SelectedItems;
            this.messageProvider = actionMessage;
            this.eventAggregator = eventAggregator;
            this.asyncResultNotifier = asyncResultNotifier;
        }

        /// <summary>
        /// Each read copies the configuration's templates into a new list, so a caller that
        /// modifies the result does not change the configuration.
        /// </summary>
        public IList<ILocation> BuildingTemplates
        {
            get { return configuration.BuildingTemplates.ToList(); }
        }

        public IList<IRoomType> RoomTypesTemplates
        {
            get { return configuration.RoomTypesTemplates.ToList(); }
        }

        public IList<IRoomType> CommercialRoomTypesTemplates
        {
            get { return configuration.CommercialRoomTypesTemplates.ToList(); }
        }

        public ObservableCollection<IViewModel> SelectedBuildingTypes
        {
            get
            {
                return this.selectedBuildingTypes;
            }
        }

        public IBuildingZoomViewModel BuildingZoomViewModel
        {
            get
            {
                return buildingZoomViewModel;
            }
        }

        /// <summary>
        /// Represents the current <see cref="ILocationBase"/>.
        /// </summary>
        public ILocationBase SelectedLibraryItem
        {
            get
            {
                return selectedLibraryItem;
            }
            set
            {
                selectedLibraryItem = value;
                // Raises the change notification on every assignment, even when the new value
                // equals the old one.
                RaisePropertyChanged(() => this.SelectedLibraryItem);
            }
        }

        #region command

        /// <summary>
        /// Provides a <see cref="ICommand"/>, which creates a building.
        /// </summary>
        public ICommand CreateBuildingCommand
        {
            get
            {
                // A new RelayCommand is built on every read; a non-null parameter that is not an
                // IBuildingTemplateViewModel makes the cast throw when the command executes.
                return new RelayCommand(
                    param => CreateBuilding((IBuildingTemplateViewModel)param));
            }
        }

        /// <summary>
        /// Provides a <see cref="ICommand"/>, which creates a building.
        /// </summary>
        public ICommand CreateBuildingWithEnterOrDoubleClickCommand
        {
            get
            {
                // Unlike CreateBuildingCommand, this path raises an error notification when
                // creation is not possible and rebuilds ghosts after creating.
                return new RelayCommand(
                    param => CreateBuildingWithGhostHandling((IBuildingTemplateViewModel)param));
            }
        }

        /// <summary>
        /// Provides a <see cref="ICommand"/>, which add a ghosts.
        /// </summary>
        public RelayCommand AddGhostCommand
        {
            get
            {
                return new RelayCommand(
                    param => this.AddGhostsOnSelectedItems((IBuildingTemplateViewModel)param));
            }
        }

        /// <summary>
        /// Provides a <see cref="ICommand"/>, which remove a ghosts.
        /// </summary>
        public RelayCommand RemoveGhostCommand
        {
            get
            {
                // The command parameter is ignored.
                return new RelayCommand(
                    param => this.RemoveGhostsOnSelectedItems());
            }
        }

        #endregion command

        /// <summary>
        /// Replaces the provider used by the private SetActionMessage overloads and by
        /// NotifyTopRegionPopupMessage.
        /// </summary>
        public void SetActionMessage(IActionMessage actionMessage)
        {
            this.messageProvider = actionMessage;
        }

        private bool CanCreateBuildingWithGhostHandling(IBuildingTemplateViewModel buildingTemplateViewModel)
        {
            return CanCreateBuilding(buildingTemplateViewModel);
        }

        /// <summary>
        /// The building is created first, then all ghosts are removed and re-added for the same
        /// template, so they are rebuilt against the child collections as they stand after
        /// creation. When nothing accepts the template, only the error notification is raised and
        /// ghosts stay unchanged.
        /// </summary>
        private void CreateBuildingWithGhostHandling(IBuildingTemplateViewModel buildingTemplateViewModel)
        {
            if (this.CanCreateBuilding(buildingTemplateViewModel))
            {
                this.CreateBuilding(buildingTemplateViewModel);

                RemoveGhostsOnSelectedItems();

                AddGhostsOnSelectedItems(buildingTemplateViewModel);
            }
            else
            {
                asyncResultNotifier.Notify(Resources.CannotAddToSelection, InfoMessageEventLevel.Error);
            }
        }

        /// <summary>
        /// Returns silently when CanCreateBuilding is false. With a selection, each selected typed
        /// element whose create command accepts the template receives a child; without one, the
        /// element is created in the zoom view.
        /// </summary>
        private void CreateBuilding(IBuildingTemplateViewModel buildingTemplateViewModel)
        {
            if (!this.CanCreateBuilding(buildingTemplateViewModel))
            {
                return;
            }

            // The object from MouseCursor.Create is disposed when this block exits, including on
            // an exception.
            using (MouseCursor.Create())
            {
                if (this.selectedBuildingTypes.Any())
                {
                    var sourceElementCollection = this.selectedBuildingTypes.OfType<ITypedElement>().Where(b => b.CreateBuildingTypeCommand.CanExecute(buildingTemplateViewModel)).ToList();
                    // Counts the source elements whose Id matches no entry in the zoom view's
                    // location collection; for example, three sources of which one appears there
                    // give 2.
                    var cantCreateCount = sourceElementCollection.Count(b => buildingZoomViewModel.LocationCollection
                        .All(entry => entry.Id != b.Id));
                   
                    var allSourceElementAreInView = sourceElementCollection.All(t => t.IsInView);
                    // True when exactly one source qualifies and not all zoom-view ghosts are in
                    // view.
                    var selectElementIsInViewAndSourceCountIsOne = !buildingZoomViewModel.AllGhostsAreInView && sourceElementCollection.Count == 1;
                    // && binds tighter than ||, so a message is shown when no source is missing
                    // from the zoom collection, not all zoom ghosts are in view and the sources
                    // are not a single in-view element; or when exactly one source is missing and
                    // some source is out of view; or when more than one is missing. Example: one
                    // in-view source missing from the collection gives cantCreateCount 1 and
                    // allSourceElementAreInView true, so no message.
                    var withMessage = cantCreateCount == 0 && !buildingZoomViewModel.AllGhostsAreInView && (sourceElementCollection.Count != 1 || !allSourceElementAreInView) || cantCreateCount == 1 && !allSourceElementAreInView || cantCreateCount > 1;

                    foreach (ITypedElement sourceElement in sourceElementCollection)
                    {
                        // Set only when every source is in view; then true for cantCreateCount 1,
                        // otherwise only for a single source while not all zoom ghosts are in
                        // view. In the example above the flag is true.
                        sourceElement.ShowLocateableMessageOnCreateChild = 
                            (allSourceElementAreInView) && (cantCreateCount == 1 ? true : (selectElementIsInViewAndSourceCountIsOne));
                       
                        // Before each source's create command runs, the shared template's smart
                        // index is set after that source's last preview child with no successor,
                        // so it is recomputed for every source.
                        SetSmartIndex(buildingTemplateViewModel, sourceElement.PreviewEnabledChildCollection.GetLast(), null);
                        sourceElement.CreateBuildingTypeCommand.Execute(buildingTemplateViewModel);
                    }

                    if (withMessage)
                    {
                        // Given CanCreateBuilding passed, at least one selected element accepted
                        // the template, so First has an element; several targets get a count
                        // message, a single one a message naming it.
                        if (sourceElementCollection.Count() > 1)
                        {
                            SetActionMessage(buildingTemplateViewModel, sourceElementCollection.Count());
                        }
                        else
                        {
                            SetActionMessage(buildingTemplateViewModel, sourceElementCollection.First());
                        }
                    }
                }
                else
                {
                    // Without a selection, the template takes the ghost index of the zoom view's
                    // preview collection, and the second argument is true when not all zoom ghosts
                    // are in view.
                    buildingTemplateViewModel.SmartIndex.Value = buildingZoomViewModel.PreviewEnabledCollection.GhostIndex.Value;
                    buildingZoomViewModel.LocationCollection.CreateTypedElement(buildingTemplateViewModel, !buildingZoomViewModel.AllGhostsAreInView);
                }
            }
        }

        private void SetSmartIndex(IPositionable target, IPositionable predecessor, IPositionable sucessor)
        {
            target.SmartIndex.SetNewIndex(predecessor, sucessor);
        }

        /// <summary>
        /// Remove a ghost on the selected building tiles.
        /// </summary>
        private void RemoveGhostsOnSelectedItems()
        {
            // Elements without a preview child collection are skipped; the zoom view's ghost is
            // removed on every call, whether or not anything is selected.
            foreach (var viewModel in this.selectedBuildingTypes.OfType<ITypedElement>())
            {
                if (viewModel.PreviewEnabledChildCollection != null)
                {
                    viewModel.PreviewEnabledChildCollection.RemoveGhost();
                }
            }

            this.BuildingZoomViewModel.PreviewEnabledCollection.RemoveGhost();
        }

        /// <summary>
        /// Add a ghost on the selected building tiles or in the building zoom view.
        /// </summary>
        private void AddGhostsOnSelectedItems(IBuildingTemplateViewModel templateViewModel)
        {
            // When the selection holds any typed element, only non-leaf ones are visited and each
            // gains a ghost at its last position or loses one, depending on whether it accepts the
            // template; a selection with no typed elements falls through to the zoom-view branch.
            if (this.selectedBuildingTypes.OfType<ITypedElement>().Any())
            {
                var targetList = this.selectedBuildingTypes.OfType<ITypedElement>().Where(element => !element.IsLeafNode);
                foreach (ITypedElement viewModel in targetList.ToList())
                {
                    if (viewModel.CreateBuildingTypeCommand.CanExecute(templateViewModel))
                    {
                        viewModel.PreviewEnabledChildCollection.AddGhostAtLastPosition();
                    }
                    else
                    {
                        viewModel.PreviewEnabledChildCollection.RemoveGhost();
                    }
                }
            }
            else if (this.buildingZoomViewModel.LocationCollection.CreateCommand.CanExecute(templateViewModel))
            {
                this.buildingZoomViewModel.PreviewEnabledCollection.AddGhostAtLastPosition();
            }
        }

        private void SetActionMessage(IBuildingTemplateViewModel newElement, ITypedElement targetElement)
        {
            this.messageProvider.SetMessage(newElement, targetElement);
            NotifyTopRegionPopupMessage();
        }
        
        private void SetActionMessage(IBuildingTemplateViewModel newElement, int countDropableChilds)
        {
            this.messageProvider.SetMessage(newElement, countDropableChilds);
            NotifyTopRegionPopupMessage();
        }

        /// <summary>
        /// Publishes the provider's current Message with level Deactivated; both callers set the
        /// message first so the event carries the text just built.
        /// </summary>
        private void NotifyTopRegionPopupMessage()
        {
            var message = this.eventAggregator.GetEvent<SetInfoMessageEvent>();
            message.Publish(new SetInfoMessageEventArgs(this.messageProvider.Message, InfoMessageEventLevel.Deactivated));
        }

        /// <summary>
        /// With a non-empty selection, true only if some selected typed element's create command
        /// accepts the template, so a selection holding no typed elements yields false; with no
        /// selection the zoom view's location collection decides, and a null collection yields
        /// false.
        /// </summary>
        private bool CanCreateBuilding(IBuildingTemplateViewModel buildingTemplateViewModel)
        {
            if (this.selectedBuildingTypes.Count > 0)
            {
                if (this.selectedBuildingTypes.OfType<ITypedElement>().Any(s => s.CreateBuildingTypeCommand.CanExecute(buildingTemplateViewModel)))
                {
                    return true;
                }
            }
            else if (this.buildingZoomViewModel.LocationCollection != null)
            {
                return this.buildingZoomViewModel.LocationCollection.CreateCommand.CanExecute(buildingTemplateViewModel);
            }

            return false;
        }
    }
}
