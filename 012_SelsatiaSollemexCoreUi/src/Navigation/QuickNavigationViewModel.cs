/*
 * Backs the quick navigation list. Items come from a factory: those that are already display items
 * are kept, and tiles are wrapped through a second factory. The list is built in the constructor,
 * rebuilt on each project open and cleared on project close. Its default collection view groups by
 * Grouping, sorts by SortId and live-filters on IsVisible. Choosing an item first navigates back
 * to the opened project unless the item is navigationless, then runs the item's command and closes
 * the list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Mvvm;
using Prism.Events;

namespace Selsatia.Sollemex.Core.Ui.Navigation
{
    public class QuickNavigationViewModel : NotifyBindableBase, IQuickNavigationViewModel
    {
        private readonly IViewController viewController;
        /// <summary>
        /// Called on every InitializeItems, so each rebuild takes whatever items the factory
        /// returns at that moment.
        /// </summary>
        private readonly Func<IEnumerable<IQuickNavigationItemViewModel>> allItemsCreator;
        private readonly Func<ITileViewModel, IQuickNavigationDisplayItemViewModel> navigationDisplayItemFromTileCreator;
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly INavigationRequestPerformer navigationRequestPerformer;
        private readonly INavigationHistory navigationHistory;

        public QuickNavigationViewModel(
            IViewController viewController,
            Func<IEnumerable<IQuickNavigationItemViewModel>> allItemsCreator,
            Func<ITileViewModel, IQuickNavigationDisplayItemViewModel> navigationDisplayItemFromTileCreator,
            ICurrentProjectProvider currentProjectProvider,
            INavigationRequestPerformer navigationRequestPerformer,
            INavigationHistory navigationHistory,
            IEventAggregator eventAggregator)
        {
            this.viewController = viewController;
            this.allItemsCreator = allItemsCreator;
            this.navigationDisplayItemFromTileCreator = navigationDisplayItemFromTileCreator;
            this.currentProjectProvider = currentProjectProvider;
            this.navigationRequestPerformer = navigationRequestPerformer;
            this.navigationHistory = navigationHistory;
            ShowQuickNavigationCommand = new RelayCommand(ignored => OpenQuickNavigation());
            ItemClickedCommand = new RelayCommand(ignored => ItemClicked());

            eventAggregator.GetEvent<ClosedProjectEvent>().Subscribe(OnProjectClosed);
            eventAggregator.GetEvent<OpenedProjectEvent>().Subscribe(OnProjectOpened);
            //We have to initialize CollectionViewSource and for that we need the projectViewModels which one will send with OpenedProjectEvent. 
            //So the Navigation Items got initialized when the event occurs.

            InitializeItems();
        }

        public bool IsQuickNavigationOpen { get => Get<bool>(); set => Set(value); }

        public ICommand ShowQuickNavigationCommand { get; }

        public ICommand ItemClickedCommand { get; }

        /// <summary>
        /// Replaced by a new collection on every InitializeItems. That is the only setter, which
        /// keeps the cast in OnProjectClosed valid.
        /// </summary>
        public IObservableCollection<IQuickNavigationDisplayItemViewModel> NavigationItems { get => Get<IObservableCollection<IQuickNavigationDisplayItemViewModel>>(); private set => Set(value); }

        public IQuickNavigationDisplayItemViewModel SelectedNavigationItem { get => Get<IQuickNavigationDisplayItemViewModel>(); set => Set(value); }


        private void OpenQuickNavigation()
        {
            //Set method is called so many times ...when Quick navigation is already visible. Ignore call when it is visible
            if (IsQuickNavigationOpen) return;
            IsQuickNavigationOpen = true;
            Dispatch.Action(viewController.ShowQuickNavigation);
        }

        /// <summary>
        /// SelectedNavigationItem must be set when this runs. The navigation step comes first, so
        /// the item's own command runs after the history reset and the move to the opened project
        /// view. Then the selection is cleared and the list is closed.
        /// </summary>
        private void ItemClicked()
        {
            if (SelectedNavigationItem.NavigationlessItem == false)
            {
                PerformNavigationStep();
            }

            SelectedNavigationItem.OpenCommand.Execute(null);
            SelectedNavigationItem = null;
            IsQuickNavigationOpen = false;
        }

        private void PerformNavigationStep()
        {
            navigationHistory.ResetHistory(false);
            var currentProject = currentProjectProvider.GetCurrentProjectId();
            // The current project's id is the navigation parameter for the opened project view.
            navigationRequestPerformer.PerformNavigation(ViewNames.OpenedProject, RegionNames.MiddleRegion, currentProject);
        }

        private void InitializeItems()
        {
            var allItems = allItemsCreator();
            // GetAllDisplayItems is a lazy iterator, so its wrapping, and the exception for an
            // unsupported item, happen when the new collection reads it.
            NavigationItems = new SelsatiaObservableCollection<IQuickNavigationDisplayItemViewModel>(GetAllDisplayItems(allItems));
            // The default view is configured only when it is a ListCollectionView; otherwise none
            // of the grouping, sorting or filtering below is applied.
            if (CollectionViewSource.GetDefaultView(NavigationItems) is ListCollectionView dataView)
            {
                dataView.GroupDescriptions?.Add(new PropertyGroupDescription(nameof(IQuickNavigationDisplayItemViewModel.Grouping)));
                dataView.SortDescriptions.Add(new SortDescription(nameof(IQuickNavigationDisplayItemViewModel.SortId), ListSortDirection.Ascending));
                // Live filtering makes the view rerun FilterMethod when an item's IsVisible
                // changes, so items appear and disappear without a manual refresh.
                dataView.IsLiveFiltering = true;
                dataView.LiveFilteringProperties.Add(PropertyNameResolver.GetPropertyName((IQuickNavigationDisplayItemViewModel vm) => vm.IsVisible));
                dataView.Filter = FilterMethod;
            }

        }

        /// <summary>
        /// Keeps only display items whose IsVisible is true; any other object is hidden.
        /// </summary>
        private bool FilterMethod(object predicateObject)
        {
            if (predicateObject is IQuickNavigationDisplayItemViewModel displayItemViewModel)
                return displayItemViewModel.IsVisible;

            return false;
        }

        /// <summary>
        /// An item implementing both interfaces is taken as it is, because the display check comes
        /// first. An item implementing neither throws.
        /// </summary>
        private IEnumerable<IQuickNavigationDisplayItemViewModel> GetAllDisplayItems(IEnumerable<IQuickNavigationItemViewModel> allItems)
        {
            foreach (var item in allItems)
            {
                if (item is IQuickNavigationDisplayItemViewModel quickNavigationViewModel)
                {
                    yield return quickNavigationViewModel;
                    continue;
                }

                if (item is ITileViewModel tileViewModel)
                {
                    yield return navigationDisplayItemFromTileCreator(tileViewModel);
                    continue;
                }
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Empties the existing collection in place; the next OpenedProjectEvent replaces it with a
        /// new one.
        /// </summary>
        private void OnProjectClosed(SelsatiaEventArgs obj)
        {
            ((SelsatiaObservableCollection<IQuickNavigationDisplayItemViewModel>)NavigationItems).Clear();
        }

        private void OnProjectOpened(SelsatiaEventArgs obj)
        {
            InitializeItems();
        }
    }
}
