/*
 * Code-behind for the slot parameter details control; it only loads the XAML.
 */
using System.Windows.Controls;

namespace Selsatia.Sollemex.Core.Ui.Components.Slots;

public partial class SlotParameterConfigurationDetails : UserControl
{
    public SlotParameterConfigurationDetails()
    {
        InitializeComponent();
    }
}
