/*
 * Code-behind that builds the XAML dialog and binds it to the given firmware choice view model.
 */
using Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.Interfaces;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.View
{
    /// <summary>
    /// Interaction logic for ChooseFirmwareDialog.xaml
    /// </summary>
    public partial class ChooseFirmwareDialog
    {
        public ChooseFirmwareDialog(IChooseFirmwareViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
