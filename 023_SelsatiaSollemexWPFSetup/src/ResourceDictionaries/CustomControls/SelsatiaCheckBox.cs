using System.Windows.Controls;

namespace Selsatia.Sollemex.WPFSetup.ResourceDictionaries.CustomControls
{
    /// <summary>
    /// The setup's check box; its look comes from the view's resources.
    /// </summary>
    public class SelsatiaCheckBox : CheckBox
    {
    }
}
