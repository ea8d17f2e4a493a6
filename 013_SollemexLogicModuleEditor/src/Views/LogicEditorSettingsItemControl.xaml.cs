/*
 * Shows the logic editor's project scope settings tile and binds it to the view model it is given.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Sollemex.LogicModule.Editor.ViewModels;

namespace Sollemex.LogicModule.Editor.Views
{
    public partial class LogicEditorSettingsItemControl : UserControl, IProjectScopeSettingView
    {
        public LogicEditorSettingsItemControl(ILogicEditorSettingsViewModel viewModel)
        {
            // The DataContext is set before InitializeComponent, so the XAML bindings resolve
            // against the view model from the start.
            ViewModel     = viewModel;
            this.DataContext = ViewModel;
            InitializeComponent();
        }

        public IProjectScopeItemViewModel ViewModel { get; }

        /// <summary>
        /// On initialization, the data is reloaded only if the DataContext implements
        /// ILogicEditorSettingsViewModel.
        /// </summary>
        private void LogicEditorSettingsItemControl_OnInitialized(object sender, EventArgs e)
        {
            (this.DataContext as ILogicEditorSettingsViewModel)?.RefreshViewModelData();
        }
    }
}
