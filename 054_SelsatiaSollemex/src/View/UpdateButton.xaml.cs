/*
 * Hosts the update button, with the released-updates view model set as DataContext before the XAML
 * loads.
 */
namespace Selsatia.Sollemex.View
{
  using Selsatia.Sollemex.Core.Ui.Releases;

  /// <summary>
  ///   Interaction logic for UpdateButton.xaml
  /// </summary>
  public partial class UpdateButton
  {
    public UpdateButton(IReleasedUpdatesViewModel viewModel)
    {
      this.DataContext = viewModel;
      this.InitializeComponent();
    }
  }
}
