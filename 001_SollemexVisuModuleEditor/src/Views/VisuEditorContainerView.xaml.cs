namespace Sollemex.VisuModule.Editor.Views
{
    using System.Windows.Controls;
    using Sollemex.VisuModule.Editor.Models;

    /// <summary>
    /// Interaction logic for VisuEditorContainerView.xaml
    /// </summary>
    public partial class VisuEditorContainerView : UserControl
    {
        /// <summary>
        /// The instance for Visueditorcontainerview.
        /// </summary>
        public VisuEditorContainerView()
        {
            // Used when no view model is given; the DataContext is then inherited from the parent.
            this.InitializeComponent();
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="VisuEditorContainerView" /> class.
        /// </summary>
        /// <param name="viewModelIncarnator">The view model incarnator.</param>
        public VisuEditorContainerView(VisuEditorTileContainerViewModelIncarnator viewModelIncarnator)
        {
            // The incarnator itself becomes the DataContext; it is set before InitializeComponent
            // so bindings resolve on first load.
            this.DataContext = viewModelIncarnator;
            this.InitializeComponent();
        }
    }
}
