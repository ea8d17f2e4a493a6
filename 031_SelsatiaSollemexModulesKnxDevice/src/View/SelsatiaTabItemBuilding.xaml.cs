namespace Selsatia.Sollemex.Modules.KnxDevices.View
{
  using System.Windows;
  using Autofac;
  using Selsatia.Sollemex.Modules.KnxDevices.View;
  using Interfaces;
  using Sollemex.CustomControls;
  using Prism.Events;
  using Prism.Regions;
  using Universal.Infrastructure;

  /// <summary>
  /// Interaction logic for SelsatiaTabItemBuilding.xaml
  /// </summary>
  [ViewSortHint("100")]
  public partial class SelsatiaTabItemBuilding : SelsatiaTabItem
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="SelsatiaTabItemBuilding"/> class.
    /// </summary>
    /// <param name="dataContext">the datacontext (viewmodel)</param>
    public SelsatiaTabItemBuilding(
        IBuildingAndDevicesItemsViewModel dataContext)
    {
      // ReSharper disable once DoNotCallOverridableMethodsInConstructor
      this.DataContext = dataContext;

      // DataContext is set before InitializeComponent, so bindings created while the XAML loads
      // already resolve against the view model.
      this.InitializeComponent();
    }
  }
}
