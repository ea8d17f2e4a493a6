/*
 * WPF user control for a single data point tile that exposes an integer sort index as a dependency
 * property and can be created empty or already bound to a tile view model.
 */
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.Core.DataPoints.ViewModels;

namespace Selsatia.Sollemex.Core.DataPoints.View
{
    /// <summary>
    /// Interaction logic for DataPointTile.xaml
    /// </summary>
    public partial class DataPointTile : UserControl
    {
        /// <summary>
        /// Registered as an attached property owned by this control but read and written through
        /// the instance wrapper below, so an unset tile reports 5.
        /// </summary>
        public static readonly DependencyProperty SortIndexTileProperty =  DependencyProperty.RegisterAttached("SortIndexTile", typeof (int), typeof (DataPointTile), new PropertyMetadata(5));

        public int SortIndexTile
        {
            get { return (int)GetValue(SortIndexTileProperty); }
            set { SetValue(SortIndexTileProperty, value); }
        }

        public DataPointTile()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the XAML tree exists before the view
        /// model becomes the binding source.
        /// </summary>
        public DataPointTile(DataPointTileViewModel viewModel):this()
        {
            DataContext = viewModel;
        }
    }
}
