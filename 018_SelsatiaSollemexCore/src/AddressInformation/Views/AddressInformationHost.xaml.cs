/*
 * Code-behind for a host that shows several address-information list controls in an ItemsControl
 * under one shared search box. After the host loads, it collects the item controls and keeps the
 * search box disabled until every control reports IsInitialized. On search input it passes the
 * box's text to each control's list view model.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using System.Windows.Threading;
using Selsatia.Sollemex.Core.AddressInformation.Interfaces;
using Selsatia.Sollemex.Universal.Helper;


namespace Selsatia.Sollemex.Core.AddressInformation.Views
{
    /// <summary>
    /// Interaction logic for AddressInformationHost.xaml
    /// </summary>
    public partial class AddressInformationHost
    {
       

        /// <summary>
        /// Controls whose Loaded event this host is subscribed to; rebuilt on each refresh.
        /// </summary>
        private readonly List<UserControl> userControlsInItemsControl = new List<UserControl>();

        public AddressInformationHost()
        {
            InitializeComponent();
        }

        private void SearchTextBoxEventhandler(object sender, RoutedEventArgs e)
        {
            foreach (var userControl in userControlsInItemsControl)
            {
                var addressInformationListViewModel = userControl.DataContext as IAddressInformationListViewModel;

                // Controls whose DataContext is not a list view model are skipped.
                if (addressInformationListViewModel == null)
                    continue;

                addressInformationListViewModel.FilterCollection(SearchTextBoxFilter.Text);
            }
        }

        private void AddressInformationHost_OnLoaded(object sender, RoutedEventArgs e)
        {
            Dispatch.Action(RefreshItemsFromItemsControl, DispatcherPriority.Normal, true);
        }

        private void RefreshItemsFromItemsControl()
        {
            SearchTextBoxFilter.IsEnabled = false;

            foreach (var userControl in userControlsInItemsControl)
            {
                // Detaching from the previous set before clearing keeps repeated host Loaded
                // events from stacking handlers on the same controls.
                userControl.Loaded -= ItemsControlsInitialized;
            }

            userControlsInItemsControl.Clear();

            // Every item must be a UserControl; the cast in the foreach throws otherwise.
            foreach (UserControl userControl in ItemsControlAddressInformations.Items)
            {
                userControlsInItemsControl.Add(userControl);
                userControl.Loaded += ItemsControlsInitialized;
            }

            // Enabled at once when all controls are already initialized; otherwise each control's
            // Loaded event checks again.
            SearchTextBoxFilter.IsEnabled = AreAllControlsInitialized();
        }

        private void ItemsControlsInitialized(object sender, RoutedEventArgs e)
        {
            SearchTextBoxFilter.IsEnabled = AreAllControlsInitialized();
        }

        private bool AreAllControlsInitialized()
        {
            // With no controls, All returns true, so the search box is enabled.
            return userControlsInItemsControl.All(u => u.IsInitialized);
        }
    }
}
