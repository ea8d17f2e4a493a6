/*
 * Code-behind for a panel that stacks data point lists inside expanders and splits the available
 * height among them. On Loaded it rebuilds its tracking lists from the items control. It then
 * waits until every hosted user control is initialized before it enables the search box, opens
 * only the first expander and hooks the expand, collapse and grid selection events. Height is
 * recomputed whenever the items control resizes or an expander opens or closes. Search text is
 * passed to every hosted view model that supports filtering, while the aggregated filter event
 * only writes the search box and opens the first expander.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.Core.DataPoints.Interfaces;
using Selsatia.Sollemex.Interactivity;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.ServiceLocation;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace Selsatia.Sollemex.Core.DataPoints.View
{
    public partial class DataPointHost : UserControl
    {
        /// <summary>
        /// Height given to a collapsed expander, which is its header. It is also taken off an
        /// expanded expander's height to size the grid inside it.
        /// </summary>
        private const int ExpanderHeight = 30;
        /// <summary>
        /// Hosted user controls, refilled on every Loaded so that the all-initialized check only
        /// looks at the current items.
        /// </summary>
        private readonly List<UserControl> userControlsInItemsControl = new List<UserControl>(); 
        /// <summary>
        /// Expanders found in the hosted controls, in item order, so the first entry belongs to the
        /// first control. Only expanders in this list take part in the height split.
        /// </summary>
        private readonly List<Expander> expanders = new List<Expander>();

        public DataPointHost()
        {
            // Subscribing is skipped in design mode, so the designer does not need the service
            // locator.
            if (!DesignerProperties.GetIsInDesignMode(this))
            {
                IEventAggregator eventAggregator = ServiceLocator.Current.GetInstance<IEventAggregator>();
                eventAggregator.GetEvent<DatapointFilterEvent>().Subscribe(FilterEventHandler);
            }

            InitializeComponent();
            Loaded += DataPointHostLoaded;
        }

        private void FilterEventHandler(SelsatiaEventArgs obj)
        {
            // The box is cleared first, so a null argument leaves the search empty.
            searchTextBoxDatapoints.Text = string.Empty;
            if (obj == null)
            {
                return;
            }

            // A payload that is not a string gives null here.
            string searchString = obj.Any as string;
            searchTextBoxDatapoints.Text = searchString;

            // Opening the first expander keeps at least one list visible with the filtered result.
            // If no expander has been collected yet, nothing opens.
            Expander firstExpander = expanders.FirstOrDefault();
            if (firstExpander != null)
            {
                firstExpander.IsExpanded = true;
            }
        }

        private void DataPointHostLoaded(object sender, RoutedEventArgs e)
        {
            // The search stays disabled until ItemsControlDatapointInitialized sees every hosted
            // control initialized.
            searchTextBoxDatapoints.IsEnabled = false;
            // WPF can raise Loaded more than once, so handlers from the previous round are removed
            // before they are registered again, which prevents duplicate calls.
            foreach (UserControl userControl in userControlsInItemsControl)
            {
                userControl.Loaded -= ItemsControlDatapointInitialized;
            }

            userControlsInItemsControl.Clear();

            foreach (Expander expander in expanders)
            {
                expander.Expanded -= ExpanderExpanded;
            }

            expanders.Clear();

            // Every item is cast to UserControl, so an item of any other type throws
            // InvalidCastException here.
            foreach (object item in ItemsControlDatapoints.Items)
            {
                userControlsInItemsControl.Add((UserControl)item);
                ((UserControl) item).Loaded += ItemsControlDatapointInitialized;
            }

            // Resizing the items control re-splits the height among the expanders.
            ItemsControlDatapoints.SizeChanged += DataPointHostSizeChanged;
        }

        private void DataPointHostSizeChanged(object sender, SizeChangedEventArgs e)
        {
            CalculateNewItemContentHeight();
        }

        private void ItemsControlDatapointInitialized(object sender, EventArgs e)
        {
            // Each hosted control calls this on its Loaded, and the work runs only once all of
            // them are initialized. With no hosted controls, All returns true, so the search is
            // enabled and no expander is touched.
            if (userControlsInItemsControl.All(u => u.IsInitialized))
            {
                searchTextBoxDatapoints.IsEnabled = true;

                foreach (UserControl userControl in userControlsInItemsControl)
                {
                    var expander = userControl.GetVisualChild<Expander>();
                    if (expander != null)
                    {
                        // The first control's expander opens and all others close, giving one open
                        // list as the starting state.
                        if (userControlsInItemsControl.First().Equals(userControl))
                        {
                            expander.IsExpanded = true;
                        }
                        else
                        {
                            expander.IsExpanded = false;
                        }

                        // The Contains check keeps repeated calls from adding an expander twice or
                        // wiring its handlers twice.
                        if (!expanders.Contains(expander))
                        {
                            expanders.Add(expander);
                            expander.Expanded += ExpanderExpanded;
                            expander.Collapsed += ExpanderCollapsed;

                            var gridView = expander.GetVisualChild<RadGridView>();
                            gridView.SelectionChanged += RadGridViewSelectionChanged;
                        }
                    }
                }

                // Heights are set once the expander list is complete.
                CalculateNewItemContentHeight();
            }
        }

        private void RadGridViewSelectionChanged(object sender, SelectionChangeEventArgs e)
        {
            RadGridView radGridView = sender as RadGridView;
            if (radGridView != null)
            {
                // Selecting a row opens the expander that holds the grid, so a selection made from
                // code becomes visible.
                Expander expander = radGridView.GetVisualParent<Expander>();
                if (expander != null)
                {
                    expander.IsExpanded = true;
                
                    IBigDataPointListViewModelBase viewModel = radGridView.DataContext as IBigDataPointListViewModelBase;
                    // ScrollIntoViewObject works as a one-shot request. Groups are expanded so the
                    // row can be reached, the grid scrolls to it, and the request is cleared so
                    // later selections do not scroll again.
                    if (viewModel != null && viewModel.ScrollIntoViewObject != null)
                    {
                        radGridView.ExpandAllGroups();

                        radGridView.ScrollIntoView(viewModel.ScrollIntoViewObject);
                        viewModel.ScrollIntoViewObject = null;

                        // Focus is queued with background dispatcher priority rather than set
                        // directly inside the selection handler.
                        Dispatch.Action(() => radGridView.Focus(), System.Windows.Threading.DispatcherPriority.Background, true);
                    }
                }
            }
        }

        private void ExpanderCollapsed(object sender, RoutedEventArgs e)
        {
            CalculateNewItemContentHeight();
        }

        private void CalculateNewItemContentHeight()
        {
            // Collapsed expanders keep the header height and the rest is shared evenly among the
            // open ones. For example, with ActualHeight 400, two open and one collapsed: (400 -
            // 30) / 2 = 185 each, each grid gets 185 - 30 = 155, and the collapsed one gets 30.
            int expandedExpanders = expanders.Count(e => e.IsExpanded);
            int collapsedExpanders = expanders.Count(e => !e.IsExpanded);
            if (expandedExpanders > 0)
            {
                double height = (ItemsControlDatapoints.ActualHeight - (ExpanderHeight * collapsedExpanders)) / expandedExpanders;

                // Nothing changes when the control has no layout height yet or the collapsed
                // headers already use all the space. For example, 60 high with one open and two
                // collapsed gives (60 - 60) / 1 = 0.
                if (ItemsControlDatapoints.ActualHeight <= 0 || height <= 0)
                {
                    return;
                }

                foreach (Expander expander in expanders)
                {
                    if (expander.IsExpanded)
                    {
                        expander.Height = height;

                        var radGridView = expander.GetVisualChild<RadGridView>();
                        // The grid is sized to the space below the header only when there is room.
                        // Otherwise it keeps its previous height.
                        if (radGridView != null && height > ExpanderHeight)
                        {
                            radGridView.Height = height - ExpanderHeight;
                        }
                    }
                    else
                    {
                        expander.Height = ExpanderHeight;
                    }
                }
            }
            else
            {
                // With every expander closed, each one just gets the header height.
                foreach (Expander expander in expanders)
                {
                    expander.Height = ExpanderHeight;
                }
            }
        }

        private void ExpanderExpanded(object sender, RoutedEventArgs e)
        {
            CalculateNewItemContentHeight();
        }

        /// <summary>
        /// Every hosted view model of the filtering type gets the current text, so all lists filter
        /// on the same string. Controls whose DataContext is of another type are skipped.
        /// </summary>
        private void SearchTextBoxDatapointsEventhandler(object sender, RoutedEventArgs e)
        {
            foreach (UserControl userControl in userControlsInItemsControl)
            {
                var ibdvm = userControl.DataContext as IBigDataPointListViewModelBase;
                if (ibdvm != null)
                {
                    ibdvm.FilterDatapointCollection(searchTextBoxDatapoints.Text);
                }
            }
        }
    }
}
