using System.Windows.Controls.Primitives;

namespace SdaWindowsClient.S1CustomControls
{
    /// <summary>
    /// The toggle button of the control center's log filters.
    /// </summary>
    public class SelsatiaS1ToggleButton : ToggleButton
    {
    }
}
