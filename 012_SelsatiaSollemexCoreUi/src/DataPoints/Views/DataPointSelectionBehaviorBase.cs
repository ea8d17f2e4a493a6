/*
 * Reports which data point a grid has selected to the rest of the app through Prism's event
 * aggregator. When attached to a Telerik grid, it listens to the grid's selected-items collection
 * through a weak event manager and also handles keyboard focus arriving anywhere in the element.
 * Both paths go through ShowHideSidebar, which publishes DatapointSelectionEvent. The event
 * carries the data point view model when exactly one item is selected, and null otherwise. The
 * services are resolved in OnAttached, before either handler can run.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;
using log4net;
using Microsoft.Practices.ServiceLocation;
using Prism.Events;
using Telerik.Windows.Controls.GridView;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Interactivity;
using Selsatia.Sollemex.Universal.Infrastructure;

namespace Selsatia.Sollemex.Core.Ui.DataPoints.Views
{
    public abstract class DataPointSelectionBehaviorBase : Behavior<FrameworkElement>, IWeakEventListener
    {
        private GridViewDataControl gridView;
        private IEventAggregator eventAggregator;

        protected INavigationRequestPerformer NavigationRequestPerformer { get; private set; }

        protected IRegionResetter RegionResetter { get; private set; }

        /// <summary>
        /// CollectionChangedEventManager calls this whenever the grid's selection changes. The
        /// first selected item and the count are passed on, so with two rows selected the count is
        /// 2 and null is published. Returning true tells the manager the event was handled.
        /// </summary>
        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            ShowHideSidebar(gridView.SelectedItems.FirstOrDefault() as IDataPointViewModel,
                            gridView.SelectedItems.Count);
            return true;
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            // The as-cast gives null for elements that are not Telerik grids, and then the
            // selection listener is not registered.
            gridView = AssociatedObject as GridViewDataControl;

            if (gridView != null)
            {
                // A weak registration keeps the grid's collection from holding this behavior
                // alive.
                CollectionChangedEventManager.AddListener(gridView.SelectedItems, this);
            }

            eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
            NavigationRequestPerformer = ServiceLocator.Current.GetInstance<INavigationRequestPerformer>();
            RegionResetter = ServiceLocator.Current.GetInstance<IRegionResetter>();

            // Removing the handler before adding it keeps a single subscription if OnAttached runs
            // more than once.
            AssociatedObject.GotKeyboardFocus -= HandleGotKeyboardFocus;
            AssociatedObject.GotKeyboardFocus += HandleGotKeyboardFocus;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.GotKeyboardFocus -= HandleGotKeyboardFocus;
        }

        /// <summary>
        /// Focus often lands on an editor or text element inside a cell, so this walks up the
        /// visual parents to find the cell. It returns null when focus is outside any cell.
        /// </summary>
        private static GridViewCell GetTelerikCell(KeyboardFocusChangedEventArgs e)
        {
            if (e.OriginalSource is GridViewCell)
                return e.OriginalSource as GridViewCell;

            return UiHelper.GetVisualParent<GridViewCell>(e.OriginalSource, null);
        }

        private void HandleGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            GridViewCell cell = GetTelerikCell(e);

            // The focused cell's DataContext is used instead of the selection, so focusing a row
            // while one item is selected publishes that row's view model.
            if (cell != null)
                ShowHideSidebar(cell.DataContext as IDataPointViewModel,
                                gridView.SelectedItems.Count);
        }

        /// <summary>
        /// The view model is published only when it is non-null and exactly one item is selected. A
        /// count of 0 or 3, or a row that is not a data point, publishes null.
        /// </summary>
        private void ShowHideSidebar(IDataPointViewModel dataPointViewModel, int countSelectedItems)
        {
            if (dataPointViewModel != null && countSelectedItems == 1)
            {
                eventAggregator.GetEvent<DatapointSelectionEvent>().Publish(new SelsatiaEventArgs { Any = dataPointViewModel });
            }
            else
            {
                eventAggregator.GetEvent<DatapointSelectionEvent>().Publish(new SelsatiaEventArgs { Any = null });
            }
        }
    }
}
