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
      // The same instance serves as the binding source and as the view model exposed through
      // IProjectScopeSettingView. DataContext is set before InitializeComponent so the Initialized
      // handler already finds the view model.
      this.DataContext = ViewModel = viewModel;
      this.InitializeComponent();
    }

    public IProjectScopeItemViewModel ViewModel { get; }

    /// <summary>
    /// Refreshes the view model once the XAML is initialized; nothing happens if DataContext is no
    /// longer a KNX settings view model.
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
