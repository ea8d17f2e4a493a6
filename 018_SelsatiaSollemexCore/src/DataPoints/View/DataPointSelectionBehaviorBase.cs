/*
 * Publishes the selected data point of a Telerik grid as a DatapointSelectionEvent whenever the
 * grid's selection changes or keyboard focus enters one of its cells. Both paths end in
 * ShowHideSidebar, which publishes the view model when exactly one item is selected and publishes
 * null otherwise. The event aggregator is captured from the first single selection, so nothing is
 * published before one occurs.
 */
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Interfaces.ViewModel;
using Selsatia.Sollemex.Interactivity;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.ServiceLocation;
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace Selsatia.Sollemex.Core.DataPoints.View
{
    public abstract class DataPointSelectionBehaviorBase : System.Windows.Interactivity.Behavior<FrameworkElement>, IWeakEventListener
    {
       	private GridViewDataControl gridView;
		/// <summary>
		/// Set only in the single-selection case and reused for later null publishes.
		/// </summary>
		private IEventAggregator eventAggregator;
		
		/// <summary>
		/// Resolved from the service locator in OnAttached for derived behaviors.
		/// </summary>
		protected  INavigationRequestPerformer NavigationRequestPerformer { get; private set; }
		protected  IRegionResetter RegionResetter { get; private set; }
		
		public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
		{
			// Passes the first selected item and the current selection count.
			ShowHideSidebar(gridView.SelectedItems.OfType<object>().FirstOrDefault() as ISideBarController, gridView.SelectedItems.Count);
			return true;
		}

		protected override void OnAttached()
		{
			base.OnAttached();

			gridView = AssociatedObject as GridViewDataControl;
			if (gridView != null)
			{
				// A weak listener, so the selection collection does not keep this behavior alive.
				CollectionChangedEventManager.AddListener(gridView.SelectedItems, this);
			}

			NavigationRequestPerformer = ServiceLocator.Current.GetInstance<INavigationRequestPerformer>();
			RegionResetter = ServiceLocator.Current.GetInstance<IRegionResetter>();

			// Removing first avoids a duplicate subscription if OnAttached runs again.
			AssociatedObject.GotKeyboardFocus -= HandleGotKeyboardFocus;
			AssociatedObject.GotKeyboardFocus += HandleGotKeyboardFocus;
		}

		protected override void OnDetaching()
		{
			AssociatedObject.GotKeyboardFocus -= HandleGotKeyboardFocus;
		}

		static GridViewCell GetTelerikCell(KeyboardFocusChangedEventArgs e)
		{
			// Focus often lands on an element inside the cell, so visual parents are searched.
			if (!(e.OriginalSource is GridViewCell))
			{
				return UiHelper.GetVisualParent<GridViewCell>(e.OriginalSource);
			}

			return e.OriginalSource as GridViewCell;
		}

		private void HandleGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			var cell = GetTelerikCell(e);

			if (cell != null)
			{
				// Uses the focused cell's row data but the grid's selection count.
				ShowHideSidebar(cell.DataContext as ISideBarController, gridView.SelectedItems.Count);
			}
		}

		private void ShowHideSidebar(ISideBarController dataPointViewModel, int countSelectedItems)
		{
			switch (countSelectedItems)
			{
				// Covers zero and two or more selected items; for example, a count of 2 publishes
				// Any = null.
				default:
					if (eventAggregator != null)
					{
						eventAggregator.GetEvent<DatapointSelectionEvent>().Publish(new SelsatiaEventArgs() { Any = null });
					}
					break;
				case 1:
					var vmBase = dataPointViewModel as IDataPointViewModel;
					if (vmBase != null)
					{
						eventAggregator = vmBase.EventAggregatorInstance;
						eventAggregator.GetEvent<DatapointSelectionEvent>().Publish(new SelsatiaEventArgs() { Any = dataPointViewModel });
					}
					break;
			}
		}
    }
}
