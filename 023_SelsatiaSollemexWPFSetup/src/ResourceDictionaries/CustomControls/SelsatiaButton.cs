using System.Windows.Controls;

namespace Selsatia.Sollemex.WPFSetup.ResourceDictionaries.CustomControls
{
    /// <summary>
    /// The setup's button; its look comes from the window's resources.
    /// </summary>
    public class SelsatiaButton : Button
    {
    }
}
