/*
 * Hosts the timer settings view model as a WPF user control. The view model is assigned before
 * InitializeComponent, so XAML bindings resolve against it immediately.
 */
namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Views
{
	using System;
	using System.Windows.Controls;

	using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
	using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces;

	/// <summary>
	/// Interaction logic for TimerSettingsItemControl.xaml
	/// </summary>
	public partial class TimerSettingsItemControl : UserControl, IProjectScopeSettingView
	{
		public TimerSettingsItemControl(ITimerApplicationSettingsViewModel viewModel)
		{
			IProjectScopeItemViewModel viewModelLocal = viewModel;
			this.ViewModel = viewModelLocal;
			this.DataContext = viewModelLocal;
			this.InitializeComponent();
		}

		public IProjectScopeItemViewModel ViewModel { get; }

		/// <summary>
		/// The `as` cast with ?. skips the refresh if DataContext was replaced by another type or
		/// null.
		/// </summary>
		private void TimerSettingsItemControl_OnInitializedSettingsItemControl(object sender, EventArgs e)
		{
			(this.DataContext as ITimerApplicationSettingsViewModel)?.RefreshViewModelData();
		}
	}
}
