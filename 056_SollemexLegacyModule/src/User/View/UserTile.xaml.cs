using System.Windows;
using System.Windows.Controls;
using Sollemex.LegacyModule.User.ViewModel;

namespace Sollemex.LegacyModule.User.View
{
    /// <summary>
    /// Interaction logic for UserTile.xaml
    /// </summary>
    public partial class UserTile
    {
        /// <summary>
        /// Registered as attached, so any element can carry SortIndexTile, not only a UserTile;
        /// unset elements read the default of 2.
        /// </summary>
        public static readonly DependencyProperty SortIndexTileProperty =
            DependencyProperty.RegisterAttached("SortIndexTile",
                typeof(int), typeof(UserTile),
                new PropertyMetadata(2));

        public UserTile()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chaining to the parameterless constructor loads the XAML first, so its bindings resolve
        /// against the view model once DataContext is set.
        /// </summary>
        public UserTile(UserTileViewModel viewModel)
            : this()
        {
            DataContext = viewModel;
        }

        /// <summary>
        /// Reads and writes go through the dependency property, so bindings and styles see the same
        /// value.
        /// </summary>
        public int SortIndexTile
        {
            get { return (int)GetValue(SortIndexTileProperty); }
            set { SetValue(SortIndexTileProperty, value); }
        }
    }
}
