/*
 * Code-behind for the firmware update view. The list view model is set as DataContext before
 * InitializeComponent, so bindings created while the markup loads resolve against it.
 */
using System.Diagnostics.CodeAnalysis;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.CustomControls;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.View
{
    /// <summary>
    /// Interaction logic for FirmwareUpdateView.xaml
    /// </summary>
    public partial class FirmwareUpdateView
    {
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public FirmwareUpdateView(IFirmwareUpdateListViewModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
