/*
 * Shows a message dialog about incompatible firmware with two commands: one asks the view
 * controller to show the firmware update view, and the other closes the dialog. When a MAC address
 * is given, the title includes it.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Ui.Dialogs;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Resources;
namespace Selsatia.Sollemex.Core.Ui
{
    public class AddMissingFirmwareDialog:MessageDialogViewModel
    {
        private readonly IViewController viewController;

        private AddMissingFirmwareDialog(IDialogService dialogService) : base(dialogService)
        {
            // The title placeholder is filled with an empty argument so it is complete even when
            // no MAC address is known. The public constructor may overwrite it afterwards.
            this.Title = string.Format(Resources.Resources.FirmwareIncompatibleTitle, string.Empty);
            this.Content = Resources.Resources.FirmwareIncompatibleContent;

            // The action command calls OpenFirmwareDialog, which needs the viewController field
            // set by the public constructor.
            this.Commands.Add(new MessageDialogCommand(this.OpenFirmwareDialog, Resources.Resources.FirmwareIncompatibleAction));
            this.Commands.Add(new MessageDialogCommand(this.Close, Resources.Resources.Cancel, true));
        }

        /// <summary>
        /// The only public constructor: the update command needs the view controller, which the
        /// private constructor above does not set.
        /// </summary>
        public AddMissingFirmwareDialog(IDialogService dialogService, IViewController viewController, string macAddress = null)
            :this(dialogService)
        {
            this.viewController = viewController;
            if(macAddress != null)
            {
                this.Title = string.Format(Resources.Resources.FirmwareIncompatibleTitle, "(MAC " + macAddress + ")");
            }
        }

        private void OpenFirmwareDialog(MessageDialogCommand obj)
        {
            // Only hands over to the view controller; the dialog itself is not closed here.
            this.viewController.ShowFirmwareUpdate();
        }
    }
}
