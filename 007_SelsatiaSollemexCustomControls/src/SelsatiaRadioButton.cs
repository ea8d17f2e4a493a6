using System.Windows.Controls;

namespace Selsatia.Sollemex.CustomControls
{
    /// <summary>
    /// Radio button of the program's views; its look comes from the styles that target it.
    /// </summary>
    public class SelsatiaRadioButton : RadioButton
    {
    }
}
