namespace Selsatia.Sollemex.View {
  using System.Windows.Controls;
  using Selsatia.Sollemex.ViewModel;


  /// <summary>
  /// Implements the View for monitoring service messages.
  /// </summary>
  public partial class MessageServiceControl : UserControl {
    /// <summary>
    /// Initializes a new instance of the <see cref="MessageServiceControl"/> class.
    /// </summary>
    /// <param name="viewModel">The view model.</param>
    public MessageServiceControl(IMessageServiceViewModel viewModel) {
      this.InitializeComponent();
      // Assigned after InitializeComponent so that a DataContext set on the root in XAML cannot
      // overwrite it; child bindings inherit it.
      this.DataContext = viewModel;
    }
  }
}
