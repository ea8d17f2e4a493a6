namespace Sollemex.LegacyModule.Project.View
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaktionslogik für ProjectScopeTile.xaml.
    /// This is the tile presenting the scopes of the opened project
    /// </summary>
    public partial class ProjectScopeTile
    {
        /// <summary>
        /// The SortIndexTile Attached Dependency Property
        /// </summary>
        public static readonly DependencyProperty SortIndexTileProperty =
            DependencyProperty.RegisterAttached(
            "SortIndexTile",
            typeof(int),
            typeof(ProjectScopeTile), new PropertyMetadata(1));

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectScopeTile"/> class.
        /// Standard init routine.
        /// </summary>
        public ProjectScopeTile()
        {
            // Parameterless form used by the designer; the tile has no DataContext until one is
            // set.
            InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectScopeTile"/> class.
        /// Init routine with datacontext
        /// </summary>
        /// <param name="viewModel">The data source.</param>
        public ProjectScopeTile(Selsatia.Sollemex.Core.Ui.Project.ProjectScopeTileViewModel viewModel) : this()
        {
            // Unlike the other views, the tile takes a concrete view model instead of an
            // incarnator.
            this.DataContext = viewModel;
        }

        /// <summary>
        /// Gets or sets the index, by that the tiles are to be sorted
        /// </summary>
        public int SortIndexTile
        {
            // The cast is safe because the property is registered as int with an int default.
            get
            {
                return (int)this.GetValue(SortIndexTileProperty);
            }

            // Setting a value here overrides the default of 1, so tiles never given an index all
            // share 1 and sort as equals.
            set
            {
                this.SetValue(SortIndexTileProperty, value);
            }
        }
    }
}
