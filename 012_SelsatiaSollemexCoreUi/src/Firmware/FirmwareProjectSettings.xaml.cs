/*
 * View for the firmware project settings; it binds to the injected view model, and its Prism sort
 * hint sets its place among region views.
 */
using System.Windows.Controls;
using Prism.Regions;

namespace Selsatia.Sollemex.Core.Ui.Firmware
{
    [ViewSortHint("200")]
    public partial class FirmwareProjectSettings : UserControl
    {
        public FirmwareProjectSettings(IFirmwareProjectSettingsViewModel viewModel)
        {
            InitializeComponent();

            DataContext = viewModel;
        }
    }
}
