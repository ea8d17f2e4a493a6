/*
 * Tile control for one data point, holding a sort index that is taken from its view model.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Microsoft.Practices.ServiceLocation;

namespace Selsatia.Sollemex.Core.Ui.DataPoints.Views
{
    public partial class DataPointTile : UserControl
    {
        /// <summary>
        /// Registered as an attached int property without metadata, so it defaults to 0 until
        /// assigned.
        /// </summary>
        public static readonly DependencyProperty SortIndexTileProperty = DependencyProperty.RegisterAttached(
            "SortIndexTile",
            typeof(int),
            typeof(DataPointTile));

        public DataPointTile(IDataPointTileViewModel viewModel)
        {
            DataContext = viewModel;
            // Copied once from the view model before InitializeComponent loads the XAML.
            SortIndexTile = viewModel.SortIndex;
            InitializeComponent();
        }

        public int SortIndexTile
        {
            get { return (int)GetValue(SortIndexTileProperty); }
            set { SetValue(SortIndexTileProperty, value); }
        }
    }
}
