/*
 * Displays door communication settings bound to the supplied view model and asks that view model
 * to refresh its data when the control is initialized.
 */
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Modules.DoorCommunication.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Selsatia.Sollemex.Modules.DoorCommunication.Views
{
    /// <summary>
    /// Interaction logic for DoorCommunicationSettingsItemControl.xaml
    /// </summary>
    public partial class DoorCommunicationSettingsItemControl : UserControl, IProjectScopeSettingView
    {
        public DoorCommunicationSettingsItemControl(IDoorCommunicationSettingsViewModel viewModel)
        {
            // The view model is assigned before InitializeComponent, so the XAML bindings resolve
            // against it while loading, and ViewModel exposes the same instance.
            this.DataContext = ViewModel = viewModel;
            this.InitializeComponent();
        }

        public IProjectScopeItemViewModel ViewModel { get; }

        private void DoorCommunicationSettingsItemControl_OnInitialized(object sender, EventArgs e)
        {
            // If DataContext has since been replaced by an object of another type, the cast yields
            // null and the refresh is skipped.
            var viewModel = this.DataContext as IDoorCommunicationSettingsViewModel;
            viewModel?.RefreshViewModelData();
        }
    }
}
