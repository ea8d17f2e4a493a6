namespace Sollemex.VisuModule.Editor.Views
{
    using System.Windows;
    using System.Windows.Controls;

    using Sollemex.VisuModule.Editor.ViewModels;

    /// <summary>
    ///     Interaction logic for VisuEditorTileView.xaml
    /// </summary>
    public partial class VisuEditorTileView : UserControl
    {
        #region Constants and Fields

        /// <summary>
        ///     The sort index tile property.
        /// </summary>
        public static readonly DependencyProperty SortIndexTileProperty =
            DependencyProperty.RegisterAttached(
                "SortIndexTile", typeof(int), typeof(VisuEditorTileView), new PropertyMetadata(6));

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="VisuEditorTileView" /> class.
        /// </summary>
        public VisuEditorTileView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="VisuEditorTileView" /> class.
        /// </summary>
        /// <param name="tileViewModel">
        ///     The tile view model.
        /// </param>
        public VisuEditorTileView(VisuEditorMainTileViewModel tileViewModel)
            : this()
        {
            // Assigned after this() has loaded the XAML, so bindings resolve against the tile view
            // model.
            this.DataContext = tileViewModel;
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///     Gets or sets the sort index of the tile.
        /// </summary>
        public int SortIndexTile
        {
            get
            {
                // The property is registered as int, so the cast holds; a tile with no value set
                // returns the metadata default of 6.
                return (int)this.GetValue(SortIndexTileProperty);
            }

            set
            {
                // Bindings, styles and XAML set the value through the dependency property system
                // directly, so logic added to this setter would be skipped.
                this.SetValue(SortIndexTileProperty, value);
            }
        }

        #endregion
    }
}
