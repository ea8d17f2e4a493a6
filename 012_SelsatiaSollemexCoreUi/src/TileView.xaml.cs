/*
 * Tile control with a sort index. The index is fixed at construction: 0 from the parameterless
 * constructor, and 6 by default otherwise.
 */
using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;
using System.Windows.Controls;

namespace Selsatia.Sollemex.Core.Ui
{
    public partial class TileView : UserControl
    {
        public TileView()
        {
            this.InitializeComponent();
        }

        public TileView(ITileViewModel tileViewModel, int sortIndex = 6)
        {
            this.SortIndexTile = sortIndex;
            this.DataContext = tileViewModel;
            this.InitializeComponent();
        }

        /// <summary>
        /// The private setter means only the constructors assign this value.
        /// </summary>
        public int SortIndexTile { get; private set; }
    }
}
