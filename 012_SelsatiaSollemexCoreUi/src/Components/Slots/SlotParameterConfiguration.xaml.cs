/*
 * Window for configuring slot parameters; it loads its XAML and binds to the view model it is
 * given.
 */
using Selsatia.Sollemex.CustomControls;
using System.Windows;
using System.Windows.Controls;

namespace Selsatia.Sollemex.Core.Ui.Components.Slots;

public partial class SlotParameterConfiguration : SelsatiaWindow
{
    public SlotParameterConfiguration(ISlotParameterConfigurationViewModel viewModel)
    {
        this.InitializeComponent();

        this.DataContext = viewModel;
    }
}
