/*
 * Code-behind for the slot table host view; it only loads the XAML.
 */
using System.Windows.Controls;

namespace Selsatia.Sollemex.Core.Ui.Components.Slots;

public partial class SlotTableHostView : UserControl
{
    public SlotTableHostView()
    {
        InitializeComponent();
    }
}
