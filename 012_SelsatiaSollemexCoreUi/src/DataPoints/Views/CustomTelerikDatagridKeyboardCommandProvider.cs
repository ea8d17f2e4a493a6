using Telerik.Windows.Controls.GridView;

namespace Selsatia.Sollemex.Core.Ui.DataPoints.Views
{
    /// <summary>
    /// Keyboard command provider of the data point grids; the grids install it after their markup is built.
    /// The keys run the grid's default commands.
    /// </summary>
    public class CustomTelerikDatagridKeyboardCommandProvider : DefaultKeyboardCommandProvider
    {
        public CustomTelerikDatagridKeyboardCommandProvider(GridViewDataControl grid)
            : base(grid)
        {
        }
    }
}
