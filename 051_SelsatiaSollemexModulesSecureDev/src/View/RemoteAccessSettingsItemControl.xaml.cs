/*
 * Shows the remote access project settings as a WPF user control. The constructor takes a remote
 * access settings view model, exposes it through ViewModel and binds it as DataContext, and the
 * initialized handler asks it to refresh its data.
 */
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Interface;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.View
{
    /// <summary>
    /// Control for remote access settings
    /// </summary>
    public partial class RemoteAccessSettingsItemControl : UserControl, IProjectScopeSettingView
    {
        public IProjectScopeItemViewModel ViewModel { get; }

        public RemoteAccessSettingsItemControl(IRemoteAccessProjectSettingsViewModel viewModel)
        {
            var itemViewModel = viewModel as IProjectScopeItemViewModel;
            ViewModel = itemViewModel;

            this.DataContext = itemViewModel;
            InitializeComponent();
        }

        /// <summary>
        /// Does nothing when the DataContext does not implement the remote access interface,
        /// including when it is null.
        /// </summary>
        private void RemoteAccessSettingsItemControl_OnInitialized(object sender, EventArgs e)
        {
            (this.DataContext as IRemoteAccessProjectSettingsViewModel)?.RefreshViewModelData();
        }
    }
}
