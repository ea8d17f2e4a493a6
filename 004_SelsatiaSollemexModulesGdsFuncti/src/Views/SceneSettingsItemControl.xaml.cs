/*
 * Hosts the scenes settings view model as a WPF user control. The view model is set as ViewModel
 * and DataContext before InitializeComponent, so bindings see it from the start.
 */
namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Views
{
	using System;
	using System.Windows.Controls;

	using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
	using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces;

	/// <summary>
	/// Interaction logic for SceneSettingsItemControl.xaml
	/// </summary>
	public partial class SceneSettingsItemControl : UserControl, IProjectScopeSettingView
	{
		public SceneSettingsItemControl(IScenesApplicationSettingsViewModel viewModel)
		{
			IProjectScopeItemViewModel viewModelLocal = viewModel;
			this.ViewModel = viewModelLocal;
			this.DataContext = viewModelLocal;
			this.InitializeComponent();
		}

		public IProjectScopeItemViewModel ViewModel { get; }

		/// <summary>
		/// The `as` cast with ?. skips the refresh when DataContext holds another type or null.
		/// </summary>
		private void SceneSettingsItemControl_OnInitializedSettingsItemControl(object sender, EventArgs e)
		{
			(this.DataContext as IScenesApplicationSettingsViewModel)?.RefreshViewModelData();
		}
	}
}
