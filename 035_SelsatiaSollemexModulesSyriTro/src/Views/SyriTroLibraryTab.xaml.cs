/*
 * Drives the device library search box: its text is published as a filter-changed event, and the
 * tab also listens to that event and to project openings to clear the box. Leaving the box
 * publishes with its flag true after setting textBoxLeft, so the tab's own handler keeps the typed
 * text.
 */
using System;
using System.Windows;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.CustomControls;
using Selsatia.Sollemex.Modules.SyriTro.ViewModels;
using Selsatia.Sollemex.Universal.Infrastructure;
using Prism.Events;
using Prism.Regions;

namespace Selsatia.Sollemex.Modules.SyriTro.Views
{
    /// <summary>
    /// A device library tab.
    /// </summary>
    [ViewSortHint("400")]
    public partial class SyriTroLibraryTab
    {
        private readonly IEventAggregator eventAggregator;
        /// <summary>
        /// True only between leaving the search box and this tab's handler seeing the event that
        /// leaving publishes.
        /// </summary>
        private bool textBoxLeft;

        public SyriTroLibraryTab(ISyriTroLibraryTabViewModel viewModel, IEventAggregator eventAggregator)
        {
            this.eventAggregator = eventAggregator;
            this.DataContext = viewModel;
            this.InitializeComponent();

            this.eventAggregator.GetEvent<OpenedProjectEvent>().Subscribe(this.ResetTextBox);
            this.eventAggregator.GetEvent<DeviceLibraryFilterChangedEvent>().Subscribe(this.FilterChanged);
        }

        private void FilterChanged(DeviceLibraryFilterChangedEventArgs args)
        {
            // Example: leaving the box sets the flag, Prism's default synchronous delivery calls
            // this handler inside that Publish, the text stays and the flag resets; a completed
            // change from elsewhere finds the flag false and clears the box.
            if (args.Completed && !this.textBoxLeft)
            {
                this.searchTextBoxSyriTroTab.Text = string.Empty;
            }

            this.textBoxLeft = false;
        }

        private void ResetTextBox(OpenProjectEventArgs e)
        {
            // A newly opened project starts with an empty search box.
            this.searchTextBoxSyriTroTab.Text = string.Empty;
        }

        private void DeviceSearchTextBoxEventHandler(object sender, RoutedEventArgs e)
        {
            this.eventAggregator.GetEvent<DeviceLibraryFilterChangedEvent>().Publish(new DeviceLibraryFilterChangedEventArgs(this.searchTextBoxSyriTroTab.Text, false));
        }

        private void DeviceSearchTextBoxLeftEventHandler(object sender, RoutedEventArgs e)
        {
            this.textBoxLeft = true;
            this.eventAggregator.GetEvent<DeviceLibraryFilterChangedEvent>().Publish(new DeviceLibraryFilterChangedEventArgs(this.searchTextBoxSyriTroTab.Text, true));
        }
    }
}
