/*
 * Project-scope settings view for the alarm system. It exposes the injected view model both
 * through the ViewModel contract property and as the binding DataContext. Once the control is
 * initialized, it asks that view model to refresh its data.
 */
using System;
using System.Windows;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Interactivity;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;

namespace Selsatia.Sollemex.Modules.AlarmSystem.View
{
    public partial class AlarmSystemSettingsItemControl : IProjectScopeSettingView
    {
        public AlarmSystemSettingsItemControl(IAlarmSystemSettingsViewModel viewModel)
        {
            ViewModel = viewModel;
            DataContext = viewModel;
            InitializeComponent();
        }

        public IProjectScopeItemViewModel ViewModel { get; }

        /// <summary>
        /// The as-cast with ?. means a null or differently typed DataContext skips the refresh
        /// instead of throwing.
        /// </summary>
        private void AlarmSystemSettingsItemControl_OnInitializedSettingsItemControl_OnInitialized(object sender, EventArgs e)
        {
            (DataContext as IAlarmSystemSettingsViewModel)?.RefreshViewModelData();
        }
    }
}
