/*
 * Sidebar control whose data context is the injected incarnator itself, assigned before the XAML
 * loads.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.View
{
  using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
  using System.Windows.Controls;

  public partial class AlarmComponentSidebarView : UserControl
  {
    public AlarmComponentSidebarView(IAlarmComponentSidebarViewModelIncarnator viewModelIncarnator)
    {
      this.DataContext = viewModelIncarnator;
      this.InitializeComponent();
    }
  }
}
