/*
 * Chooses the tile template: ActiveTemplate only for a license package tile view model whose
 * IsActive is true; anything else, including null or other item types, gets InActiveTemplate.
 */
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.Core.Contracts.Licensing;

namespace Selsatia.Sollemex.Core.Ui.Licensing
{
  public class LicensePackageTileTemplateSelector : DataTemplateSelector
  {
    public DataTemplate ActiveTemplate { get; set; }

    public DataTemplate InActiveTemplate { get; set; }

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
      if (item is ILicensePackageTileViewModel viewModel && viewModel.IsActive)
      {
        return ActiveTemplate;
      }

      return InActiveTemplate;
    }
  }
}
