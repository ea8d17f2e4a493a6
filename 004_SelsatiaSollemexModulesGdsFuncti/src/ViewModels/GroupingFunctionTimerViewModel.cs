/*
 * Groups function timers under one tree header. The view model factory wraps the channel models in
 * child view models. A live filter on the default collection view shows only the timers that have
 * settings. The constructor's order matters: it builds the children, applies the filter and
 * computes the initial state. Only then does it register one observer per child, so that later
 * HasSettings changes rerun UpdateUsedChannels. The group never adds items: CanAdd is false and
 * the add command does nothing.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Items;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels
{
    public class GroupingFunctionTimerViewModel : FunctionalItemViewModelBase, IGroupingItemViewModel
    {
        private readonly IObservableCollection<IFunctionTimerViewModel> children;

        public GroupingFunctionTimerViewModel(IObservableCollection<IFunctionTimerModel> channels, IViewModelCollectionFactory<IFunctionTimerModel, IFunctionTimerViewModel> viewModelFactory, IFocusSelectionBuffer focusSelectionBuffer, Func<ICommand, Func<string>, ICommandMessageDecorator> createCommandMessageDecorator)
            : base(focusSelectionBuffer)
        {
            DisplayName = Resources.Resources.GroupingHeaderFunctionTimer;
            IsTreeItemExpanderExpanded = true;
            // The decorated command does nothing and is given an empty message. If no decorator
            // factory is supplied, AddCommand stays null.
            AddCommand =
                createCommandMessageDecorator?.Invoke(
                    new RelayCommand(_ => { }, false),
                    () => string.Empty);
            AddCommandString = Resources.Resources.CreateFunctionTimer;

            // The later null-conditional calls allow the factory to return null, in which case
            // there is no filter source and nothing is observed.
            children = viewModelFactory.Create(channels);
            ApplyFilter();
            UpdateUsedChannels();

            // Only children present at construction get an observer. Timers added later do not
            // trigger UpdateUsedChannels.
            children?.ForEach(functionTimer =>
            {
                PropertyObserverFactory.CreateStatic(functionTimer, () => functionTimer.HasSettings, _ => UpdateUsedChannels(), false).Register(this);
            });

            SetAutomationId(GetType().Name);
        }

        public override IObservableCollection<IFunctionalItemViewModel> Children => children;

        /// <summary>
        /// Both counts are fixed at zero for this grouping.
        /// </summary>
        public int NumberOfUsedItems => 0;

        public int MaxNumberOfItems => 0;

        public string ChannelTypeUrn => "de.selsatia.schema.channels.FunctionTimer";

        public override bool CanAdd => false;

        /// <summary>
        ///     Currently a grouping control doesn't have a specific detailview.
        /// </summary>
        public override void UpdateDetailView()
        {
        }

        private void ApplyFilter()
        {
            // The filter applies only when the default view is a ListCollectionView. Otherwise
            // every child is shown.
            if (CollectionViewSource.GetDefaultView(Children) is ListCollectionView view)
            {
                view.IsLiveFiltering = true;
                view.Filter = o => ((IFunctionTimerViewModel)o).HasSettings;
                // Registering HasSettings as a live property makes the view re-filter an item as
                // soon as that property changes.
                view.LiveFilteringProperties.Add(PropertyNameResolver.GetPropertyName<IFunctionTimerViewModel>(cm => cm.HasSettings));
            }
        }

        private void UpdateUsedChannels()
        {
            // For example, with two timers and neither having settings, the expander is Hidden,
            // which keeps its layout space.
            var hasSettings = children?.Any(c => c.HasSettings) ?? false;
            TreeItemExpanderVisibility = hasSettings ? Visibility.Visible : Visibility.Hidden;

            // A selected timer that loses its settings is filtered out of the view. Only the first
            // such timer is deselected, so that no hidden item stays selected.
            var freeItem = children?.FirstOrDefault(vm => !vm.HasSettings && vm.IsTreeItemSelected);

            if (freeItem != null)
            {
                freeItem.IsTreeItemSelected = false;
            }
        }
    }
}
