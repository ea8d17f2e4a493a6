/*
 * Code-behind for the device-not-supported dialog. It configures the view model from the
 * constructor arguments before binding it.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.View
{
    using Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.Interfaces;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.ViewModel;

    /// <summary>
    /// Interaction logic for DeviceNotSupportedDialog.xaml
    /// </summary>
    public partial class DeviceNotSupportedDialog
    {
        public DeviceNotSupportedDialog(IDeviceNotSupportedDialogViewModel viewModel, string firmware = null, bool wrongTemplate = false)
        {
            // A null firmware leaves the view model's firmware untouched. The wrong-template flag
            // is always passed on and defaults to false.
            if (firmware != null)
            {
                viewModel.SetFirmware(firmware);
            }
            viewModel.SetWrongTemplate(wrongTemplate);

            // The view model is configured before it is bound, so the view reads the configured
            // state from the start.
            this.DataContext = viewModel;
            this.InitializeComponent();
        }

        public string Link { get; set; }
    }
}
