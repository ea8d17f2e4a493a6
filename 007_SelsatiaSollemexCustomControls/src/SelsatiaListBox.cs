using System.Windows.Controls;

namespace Selsatia.Sollemex.CustomControls
{
    /// <summary>
    /// List box of the program's views; its look comes from the styles that target it.
    /// </summary>
    public class SelsatiaListBox : ListBox
    {
    }
}
