namespace Sollemex.VisuModule.Editor.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using ViewModels;

    /// <summary>
    /// Interaction logic for VisualizationEditorTileView.xaml
    /// </summary>
    public partial class VisualizationEditorTileView : UserControl
    {
         /// <summary>
        /// Initializes a new instance of the <see cref="VisualizationEditorTileView" /> class.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        public VisualizationEditorTileView(VisualizationEditorTileViewModel viewModel)
        {
            // The view model is set before InitializeComponent, so bindings in the XAML already
            // see it while the tree is built.
            this.DataContext = viewModel;
            this.InitializeComponent();
        }

        /// <summary>
        /// Registered as attached, so any element can carry it; the default sort index is 3.
        /// </summary>
        public static readonly DependencyProperty SortIndexTileProperty = DependencyProperty.RegisterAttached("SortIndexTile", typeof(int), typeof(VisualizationEditorTileView), new PropertyMetadata(3));
        public int SortIndexTile
        {
            get { return (int)this.GetValue(SortIndexTileProperty); }
            set { this.SetValue(SortIndexTileProperty, value); }
        }
    }
}
