namespace Selsatia.Sollemex.Modules.KnxDevices.View
{
  using System.Windows.Controls;
  using Autofac;
  using Core.Contracts.ProjectSettings;
  using Selsatia.Sollemex.Modules.KnxDevices.View;
  using Interfaces;

  /// <summary>
  /// Interaction logic for KnxDevicesSettingsItemControl
  /// </summary>
  // ReSharper disable once RedundantExtendsListEntry
  public partial class KnxDevicesSettingsItemControl : UserControl, IProjectScopeSettingView
  {
    // ReSharper disable once SuggestBaseTypeForParameter
    public KnxDevicesSettingsItemControl(
        IKnxSettingsViewModel viewModel)
    {
      // Here InitializeComponent runs first, so the Initialized handler fires while DataContext is
      // still unset.
      this.InitializeComponent();
      // The same instance serves as the binding source and as the view model exposed through
      // IProjectScopeSettingView.
      this.DataContext = ViewModel = viewModel;
    }

    public IProjectScopeItemViewModel ViewModel { get; }

    /// <summary>
    /// Because DataContext is assigned only after InitializeComponent, this handler may find no
    /// view model and skip the refresh.
    /// </summary>
    private void KnxDevicesSettingsItemControl_OnInitializedSettingsItemControl(object sender, System.EventArgs e)
    {
      if (this.DataContext is IKnxSettingsViewModel knxSettingsViewModel)
      {
        knxSettingsViewModel.RefreshViewModelData();
      }
    }
  }
}
