/*
 * Builds the security configuration view's data context by passing the injected area incarnator
 * through two decorator factories in a fixed order. The view then binds to the outermost decorator
 * and loads its XAML.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.View
{
  using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
  using Selsatia.Sollemex.Modules.AlarmSystem.ViewModel;
  using Selsatia.Sollemex.Universal.Interfaces.Core;
  using System;
  using System.Windows.Controls;

  public partial class ConfigureSecurityView : UserControl
  {
    public ConfigureSecurityView(
      ConfigureSecurityAreaViewModelIncarnator<IConfigureSecurityViewModel> viewModelIncarnator,
      Func<IViewModelIncarnator<IConfigureSecurityViewModel>, Selsatia.Sollemex.Core.Ui.ViewModel.SelectItemViewModelIncarnatorDecorator<IConfigureSecurityViewModel>> createSelectItemDecorator,
      Func<IViewModelIncarnator<IConfigureSecurityViewModel>, Selsatia.Sollemex.Core.Ui.ViewModel.FocusElementIncarnatorDecorator<IConfigureSecurityViewModel>> createFocusElementDecorator)
    {
      // The select-item decorator wraps the raw incarnator first, so it sits innermost in the
      // chain.
      IViewModelIncarnator<IConfigureSecurityViewModel> selectDecorated = createSelectItemDecorator(viewModelIncarnator);
      // The focus-element decorator wraps that result and becomes the outermost layer; only this
      // object becomes the data context.
      IViewModelIncarnator<IConfigureSecurityViewModel> result = createFocusElementDecorator(selectDecorated);

      this.DataContext = result;
      this.InitializeComponent();
    }
  }
}
