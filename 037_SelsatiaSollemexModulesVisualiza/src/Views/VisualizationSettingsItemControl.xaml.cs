/*
 * Code-behind for the visualization settings tile. The constructor exposes the given view model
 * both as ViewModel and as DataContext before InitializeComponent, so bindings resolve against it.
 * When the control is initialized, the view model's data is refreshed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Modules.Visualization.Contracts.ViewModels;

namespace Selsatia.Sollemex.Modules.Visualization.Views
{
    /// <summary>
    ///     Interaction logic for VisualizationSettingsItemControl.xaml
    /// </summary>
    public partial class VisualizationSettingsItemControl : UserControl, IProjectScopeSettingView
    {
        /// <summary>
        ///     Implements a item control.
        /// </summary>
        public VisualizationSettingsItemControl(IVisualizationSettingsViewModel viewModel)
        {
            var typedViewModel = viewModel;
            IProjectScopeItemViewModel basicViewModel = typedViewModel;

            ViewModel = typedViewModel;
            // DataContext is set before InitializeComponent, so bindings built from the markup
            // already see the view model.
            DataContext = basicViewModel;
            InitializeComponent();
        }

        /// <inheritdoc />
        public IProjectScopeItemViewModel ViewModel { get; }

        #region Eventhandling

        /// <summary>
        /// The null-conditional call skips the refresh when DataContext is not a visualization
        /// settings view model. With VisualizationSettingsViewModel, this repeats the refresh its
        /// constructor already ran.
        /// </summary>
        private void VisualizationSettingsItemControl_OnInitialized(object sender, EventArgs e)
        {
            ((this.DataContext as IVisualizationSettingsViewModel) as IProjectScopeItemViewModel)
                ?.RefreshViewModelData();
        }

        #endregion
    }
}
