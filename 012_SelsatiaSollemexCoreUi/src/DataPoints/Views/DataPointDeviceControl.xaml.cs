/*
 * Code-behind for a control that binds to the data point view model and keeps the start/stop
 * toggle's checked state in step with IsMonitoring.
 */
namespace Selsatia.Sollemex.Core.Ui.DataPoints.Views {
  using System.Windows.Controls;
  using Interfaces.DataPoints;
  using Universal.Collections;
  using Universal.Helper;

  public partial class DataPointDeviceControl : UserControl, IWeakEventListenerHost {
    public DataPointDeviceControl(IDataPointDeviceControlViewModel viewModel) {
      // The listener collection must exist before the observer below registers itself on it.
      WeakEventListenerCollection = new WeakEventListenerCollection();

      DataContext = viewModel;
      InitializeComponent();

      PropertyObserverFactory.CreateStatic(viewModel, () => viewModel.IsMonitoring, m => {
        // The change can arrive off the UI thread, so the button update is dispatched.
        Dispatch.Action(() => {
          toggleButtonStartStopMonitoring.IsChecked = viewModel.IsMonitoring;
        });
      }).Register(this);
    }

    public WeakEventListenerCollection WeakEventListenerCollection { get; }
  }
}
