/*
 * Output configuration details control; the constructor only loads the XAML and assigns no data
 * context.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.View
{
  using System.Windows.Controls;

  public partial class OutputConfigDetailsView : UserControl
  {
    public OutputConfigDetailsView()
    {
      this.InitializeComponent();
    }
  }
}
