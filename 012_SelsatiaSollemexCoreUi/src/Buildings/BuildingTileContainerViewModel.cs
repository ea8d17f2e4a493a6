/*
 * Backs a building tile panel. It offers standard and advanced location templates and creates
 * buildings from a chosen template, either under each selected tree item or on the current level
 * of the zoom view model. The selection is the provider's SelectedItems collection, so changes
 * made elsewhere show up here. Each creation first checks CanCreateBuilding, then runs the
 * CreateCommand of each target that accepts the template, and may then publish an info message
 * through the action message provider and the event aggregator. Ghost placeholders are removed and
 * added again so that only targets able to take the template show one at their last position.
 */
using Autofac;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Buildings.ViewModel;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Microsoft.Practices.ServiceLocation;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Resources;
using IBuildingTileContainerViewModel = Selsatia.Sollemex.Core.Ui.Interfaces.Buildings.IBuildingTileContainerViewModel;
using ISelectedTreeItemViewModelCollectionProvider = Selsatia.Sollemex.Core.Contracts.ISelectedTreeItemViewModelCollectionProvider;

namespace Selsatia.Sollemex.Core.Ui.Buildings
{
    public class BuildingTileContainerViewModel : BindableBase, IBuildingTileContainerViewModel
    {
        private readonly IBuildingZoomViewModel buildingZoomViewModel;
        private readonly IBuildingTileContainerConfiguration configuration;
        private ILocationViewModelTemplate selectedLibraryItem;
        /// <summary>
        /// Holds the reference returned by the provider's SelectedItems. Every method here reads
        /// the selection through this field.
        /// </summary>
        private readonly ObservableCollection<IViewModel> selectedTiles;
        private readonly IEventAggregator eventAggregator;
        private readonly IAsyncResultNotifier asyncResultNotifier;
        private readonly IActionMessage messageProvider;

        public BuildingTileContainerViewModel(IBuildingZoomViewModel buildingZoomViewModel, IBuildingTileContainerConfiguration configuration, IActionMessage actionMessage, ISelectedTreeItemViewModelCollectionProvider selectedItemProvider, IEventAggregator eventAggregator, IAsyncResultNotifier asyncResultNotifier)
        {
            this.buildingZoomViewModel = buildingZoomViewModel;
            this.configuration = configuration;
            selectedTiles = selectedItemProvider.SelectedItems;
            messageProvider = actionMessage;
            this.eventAggregator = eventAggregator;
            this.asyncResultNotifier = asyncResultNotifier;
            // The commands take the template, or nothing, as their parameter. The Enter and
            // double-click command adds ghost handling on top of plain creation.
            RemoveGhostCommand = new RelayCommand(RemoveGhostsOnSelectedItems);
            AddGhostCommand = new RelayCommand(AddGhostsOnSelectedItems);
            CreateBuildingWithEnterOrDoubleClickCommand = new RelayCommand(CreateBuildingWithGhostHandling);
            CreateBuildingCommand = new RelayCommand(CreateBuilding);
            // This runs after configuration has been assigned, because InitTemplates reads its
            // template lists.
            InitTemplates();
        }

        private void InitTemplates()
        {
            StandardTemplates = configuration.StandardTemplates;
            // The next statement sorts the default view of AdvancedTemplates by
            // ModelTemplate.EntityName, ascending. The cast assumes that view is a
            // ListCollectionView.
            AdvancedTemplates = configuration.AdvancedTemplates;
            ((ListCollectionView)CollectionViewSource.GetDefaultView(AdvancedTemplates)).SortDescriptions.Add(new System.ComponentModel.SortDescription("ModelTemplate.EntityName", System.ComponentModel.ListSortDirection.Ascending));
        }

        public IEnumerable<ILocationViewModelTemplate> StandardTemplates { get; private set; }
        public IEnumerable<ILocationViewModelTemplate> AdvancedTemplates { get; private set; }

        public ObservableCollection<IViewModel> SelectedBuildingTypes => selectedTiles;

        public IBuildingZoomViewModel BuildingZoomViewModel => buildingZoomViewModel;

        public ILocationViewModelTemplate SelectedLibraryItem
        {
            get { return selectedLibraryItem; }
            set
            {
                selectedLibraryItem = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Stored in the application settings and saved on each set, so the expand state persists
        /// between sessions. No property change is raised.
        /// </summary>
        public bool IsExpanded
        {
            get { return Universal.Properties.Settings.Default.AdvancedTemplatesExpandState; }
            set
            {
                Universal.Properties.Settings.Default.AdvancedTemplatesExpandState = value;
                Universal.Properties.Settings.Default.Save();
            }
        }

        public ICommand CreateBuildingCommand { get; }
        public ICommand CreateBuildingWithEnterOrDoubleClickCommand { get; }
        public ICommand AddGhostCommand { get; }
        public ICommand RemoveGhostCommand { get; }

        /// <summary>
        /// After a successful creation, all ghosts are removed and then added again for the same
        /// template, so each target that can take another one shows a ghost. On failure,
        /// ShowDropHint selects which warning text is shown.
        /// </summary>
        private void CreateBuildingWithGhostHandling(object param)
        {
            var buildingViewModel = param as ILocationViewModelTemplate;
            if (CanCreateBuilding(buildingViewModel))
            {
                CreateBuilding(buildingViewModel);
                RemoveGhostsOnSelectedItems(null);
                AddGhostsOnSelectedItems(buildingViewModel);
            }
            else
            {
                asyncResultNotifier.Notify(BuildingZoomViewModel.ShowDropHint ? Resources.Resources.PleaseAddBuildingFirst : Resources.Resources.CannotAddToSelection, InfoMessageEventLevel.Warning);
            }
        }

        private void CreateBuilding(object param)
        {
            var buildingTemplateViewModel = param as ILocationViewModelTemplate;
            if (buildingTemplateViewModel == null) return;
            if (!CanCreateBuilding(buildingTemplateViewModel)) return;

            // The cursor object is disposed when this block ends, including on the early return.
            using (MouseCursor.Create(null))
            {
                if (selectedTiles.Any())
                {
                    // Selected items that are not location view models, or whose CreateCommand
                    // rejects the template, are skipped without notice.
                    IList<ILocationViewModel> selectedBuildingTypes = selectedTiles.OfType<ILocationViewModel>().Where(b => b.CreateCommand.CanExecute(buildingTemplateViewModel)).ToList();
                    // Counts targets whose Id matches no direct child of the current level. For
                    // example, with three targets of which one is a child of the current level,
                    // the count is 2.
                    int disabledCount = selectedBuildingTypes.Count(b => buildingZoomViewModel.CurrentLevelViewModel.Children.OfType<IViewModel>().All(entry => !entry.Id.Equals(b.Id)));
                    // True when every target is in view, which also holds for an empty list.
                    bool itemSelectionDisabled = selectedBuildingTypes.All(t => t.IsInView);
                    
                    bool showLocationOutOfViewHintOnCreate = !buildingZoomViewModel.AllGhostsAreInView && selectedBuildingTypes.Count == 1;
                    // For example, with one target outside the current level (count 1) that is not
                    // in view, the message is shown. With count 0 and all ghosts in view, it is
                    // shown only if more than one target lies outside the level.
                    bool showActionMessage = (disabledCount == 0 && !buildingZoomViewModel.AllGhostsAreInView && 
                        (selectedBuildingTypes.Count != 1 || !itemSelectionDisabled) )
                        || (disabledCount == 1 && !itemSelectionDisabled) || disabledCount > 1;

                    foreach (var buildingType in selectedBuildingTypes)
                    {
                        // This is set before each create so the target can use it while adding the
                        // child.
                        buildingType.ShowLocatableMessageOnCreateChild = itemSelectionDisabled && (disabledCount == 1 || showLocationOutOfViewHintOnCreate);
                        // Places the template after the target's last child with no successor
                        // before the create runs, so the new child lands at the end.
                        SetSmartIndex(buildingTemplateViewModel, buildingType.Children.GetLast(), null);
                        buildingType.CreateCommand.Execute(buildingTemplateViewModel);
                    }

                    if (showActionMessage)
                    {
                        // Several targets use the count overload; a single target is named
                        // directly.
                        if (selectedBuildingTypes.Count > 1)
                        {
                            SetActionMessage(buildingTemplateViewModel, selectedBuildingTypes.Count);
                        }
                        else
                        {
                            SetActionMessage(buildingTemplateViewModel, selectedBuildingTypes.First());
                        }
                    }
                }
                else
                {
                    // Without a selection, the template takes the index of the current level's
                    // ghost. This happens before the type check below.
                    buildingTemplateViewModel.SmartIndex.Value = buildingZoomViewModel.CurrentLevelViewModel.Children.GhostIndex.Value;

                    if (!(buildingZoomViewModel.CurrentLevelViewModel is ILocationViewModel currentLocationViewModel)) return;

                    // The second argument is true when not all ghosts are in view.
                    currentLocationViewModel.CreateTypedElement(buildingTemplateViewModel, !buildingZoomViewModel.AllGhostsAreInView);
                }
            }
        }

        /// <summary>
        /// Passes the neighbour positions to the target's SmartIndex. CreateBuilding calls this
        /// with a null successor.
        /// </summary>
        private void SetSmartIndex(IPositionable target, IPositionable predecessor, IPositionable sucessor)
        {
            target.SmartIndex.SetNewIndex(predecessor, sucessor);
        }

        /// <summary>
        /// Cast requires every selected item to be an IStructureItem. Items with null Children are
        /// skipped. The current level's ghost is also removed, whether or not anything is selected.
        /// </summary>
        private void RemoveGhostsOnSelectedItems(object param)
        {
            foreach (var treeItem in selectedTiles.Cast<IStructureItem>())
            {
                treeItem.Children?.RemoveGhost();
            }

            buildingZoomViewModel.CurrentLevelViewModel.Children.RemoveGhost();
        }

        /// <summary>
        /// The parameter is the template given to CanExecute. With no selection only the current
        /// level is handled; otherwise each selected IStructureItem is handled, and other item
        /// types are ignored. Removing the ghost where the template is rejected leaves ghosts only
        /// on targets that accept it.
        /// </summary>
        private void AddGhostsOnSelectedItems(object param)
        {
            if (!selectedTiles.Any())
            {
                if (BuildingZoomViewModel.CurrentLevelViewModel.CreateCommand.CanExecute(param))
                {
                    BuildingZoomViewModel.CurrentLevelViewModel.Children.AddGhostAtLastPosition();
                }
                else
                {
                    BuildingZoomViewModel.CurrentLevelViewModel.Children.RemoveGhost();
                }
            }
            else
            {
                foreach (var entry in selectedTiles.OfType<IStructureItem>())
                {
                    if (entry.CreateCommand.CanExecute(param))
                    {
                        entry.Children.AddGhostAtLastPosition();
                    }
                    else
                    {
                        entry.Children.RemoveGhost();
                    }
                }
            }
        }

        private void SetActionMessage(ILocationViewModelTemplate newElement, ILocationViewModel targetElement)
        {
            messageProvider.SetMessage(newElement, targetElement);
            NotifyTopRegionPopupMessage();
        }

        private void SetActionMessage(ILocationViewModelTemplate newElement, int countDropableChilds)
        {
            messageProvider.SetMessage(newElement.ModelTemplate, countDropableChilds);
            NotifyTopRegionPopupMessage();
        }

        /// <summary>
        /// Publishes whatever Message holds at that moment, so SetMessage must run before this
        /// call, as both overloads do.
        /// </summary>
        private void NotifyTopRegionPopupMessage()
        {
            eventAggregator.GetEvent<SetInfoMessageEvent>().Publish(new SetInfoMessageEventArgs(messageProvider.Message, InfoMessageEventLevel.Message));
        }

        /// <summary>
        /// With a selection, one accepting location view model is enough. Without one, a current
        /// level with null Children, or one that is not a location view model, cannot take the
        /// template.
        /// </summary>
        private bool CanCreateBuilding(ILocationViewModelTemplate buildingTemplateViewModel)
        {
            if (selectedTiles.Any())
            {
                return selectedTiles.OfType<ILocationViewModel>().Any(s=>s.CreateCommand.CanExecute(buildingTemplateViewModel)) ? true : false;
            }
            
            if (buildingZoomViewModel.CurrentLevelViewModel.Children == null)
            {
                return false;
            }

            return buildingZoomViewModel.CurrentLevelViewModel is ILocationViewModel locationViewModel && locationViewModel.CreateCommand.CanExecute(buildingTemplateViewModel);
        }
    }
}
