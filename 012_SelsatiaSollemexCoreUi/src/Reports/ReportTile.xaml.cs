/*
 * Tile control that uses the given view model as its data context and copies the view model's
 * SortIndex into SortIndexTile, an attached int property whose default is 7.
 */
using System.Windows;
using System.Windows.Controls;

namespace Selsatia.Sollemex.Core.Ui.Reports
{
    public partial class ReportTile : UserControl
    {
        public static readonly DependencyProperty SortIndexTileProperty =
            DependencyProperty.RegisterAttached("SortIndexTile", typeof(int), typeof(ReportTile),
                new PropertyMetadata(7));

        public ReportTile(IReportTileViewModel viewModel)
        {
            DataContext = viewModel;
            // Copied once at construction, so later changes to SortIndex are not followed.
            this.SortIndexTile = viewModel.SortIndex;
            InitializeComponent();
        }

        public int SortIndexTile
        {
            get { return (int)GetValue(SortIndexTileProperty); }
            set { SetValue(SortIndexTileProperty, value); }
        }
    }
}
