/*
 * Shows the commissioning popup's data grid and widens or collapses its progress-bar column to
 * follow the view model's IsDownloading flag. The constructor sets the column once and then
 * re-applies it whenever the view model reports IsDownloading changed, routing each notification
 * through Dispatch.Action before touching the grid. The popup is also registered with the control
 * resetter.
 */
namespace Selsatia.Sollemex.View
{
  using System.ComponentModel;
  using System.Windows.Controls;
  using System.Windows.Input;
  using System.Windows.Threading;

  using Selsatia.Sollemex.Core.Contracts.Commissioning;
  using Selsatia.Sollemex.Interactivity;
  using Selsatia.Sollemex.Universal.Helper;

  /// <summary>
  ///   Interaction logic for CommissioningPopup.xaml
  /// </summary>
  public partial class CommissioningPopup
  {
    public CommissioningPopup(ICommissioningPopupViewModel viewModel, IControlResetter controlResetter)
    {
      // DataContext must be set before SetProgressColumnWidth runs, because that method casts
      // DataContext to read IsDownloading.
      this.DataContext = viewModel;
      this.InitializeComponent();
      viewModel.PropertyChanged += this.ViewModelPropertyChanged;
      // This runs after InitializeComponent because datagridColumnProgressbar only exists once the
      // XAML is loaded.
      SetProgressColumnWidth();
      controlResetter.AddUnreachableControl(this);
    }

    private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      Dispatch.Action(() => this.ViewModelPropertyChangedDispatched(e), DispatcherPriority.Normal, true);
    }

    private void ViewModelPropertyChangedDispatched(PropertyChangedEventArgs e)
    {
      // The dispatched call runs later, so DataContext may have been cleared by then, and other
      // property changes are ignored.
      if (this.DataContext != null && e.PropertyName == "IsDownloading")
      {
        this.SetProgressColumnWidth();
      }
    }

    private void SetProgressColumnWidth()
    {
      var viewModel = (ICommissioningPopupViewModel)this.DataContext;

      // Width 0 hides the column. MinWidth is lowered before Width, and raised after it at 200, so
      // Width never drops below MinWidth in between.
      if (!viewModel.IsDownloading)
      {
        this.datagridColumnProgressbar.MinWidth = 0;
        this.datagridColumnProgressbar.Width = 0;
        return;
      }

      this.datagridColumnProgressbar.Width = 200;
      this.datagridColumnProgressbar.MinWidth = 200;
    }

    private void DataGridCommissioningMouseLeave(object sender, MouseEventArgs e)
    {
      // Taking and then releasing capture on gridMain drops mouse capture from whatever element
      // held it, but this is skipped while the pointer is over a context menu.
      if (e.MouseDevice.DirectlyOver == null || !(e.MouseDevice.DirectlyOver is ContextMenu))
      {
        this.gridMain.CaptureMouse();
        this.gridMain.ReleaseMouseCapture();
      }
    }
  }
}
