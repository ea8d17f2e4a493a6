using System.Windows.Controls;

namespace Selsatia.Sollemex.CustomControls
{
    /// <summary>
    /// Data grid of the program's lists; its look comes from the styles that target it.
    /// </summary>
    public class SelsatiaDataGrid : DataGrid
    {
    }
}
