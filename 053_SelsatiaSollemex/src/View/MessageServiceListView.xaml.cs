namespace Selsatia.Sollemex.View {
  using System.Windows.Controls;
  using Selsatia.Sollemex.ViewModel;


  /// <summary>
  /// Implements the View for monitoring service messages.
  /// </summary>
  public partial class MessageServiceListView : UserControl {
    /// <summary>
    /// Initializes a new instance of the <see cref="MessageServiceListView"/> class.
    /// </summary>
    /// <param name="viewModel">The view model.</param>
    public MessageServiceListView(IMessageServiceViewModel viewModel) {
      this.InitializeComponent();
      // Child elements, including the DataGrid, inherit this DataContext; a null view model leaves
      // their bindings without a source.
      this.DataContext = viewModel;
    }
  }
}
