/*
 * Builds the body text of a message dialog about missing device firmware and adjusts its commands
 * to match. The firmware text is formatted into a resource message, then an update hint is added
 * and, unless a certain version string appears, a download hint. OpenSelsatiaWebSite opens the
 * download URL, and OpenFirmwareDialog hands control to the view controller's firmware update
 * view.
 */
using System.Diagnostics;
using System.Text;
using Selsatia.Sollemex.Core.Dialogs;
using Selsatia.Sollemex.Core.Properties;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces;
using Sollemex.LegacyModule.Properties;

namespace Sollemex.LegacyModule.Building.View
{
    public partial class AddMissingFirmwareDialog : MessageDialogViewModel
    {
        private readonly IViewController viewController;
        private MessageDialogCommand openSelsatiaWebSiteCommand;

        /// <summary>
        /// The chained constructor runs first, so Commands and openSelsatiaWebSiteCommand must
        /// already be set when the Remove below runs.
        /// </summary>
        public AddMissingFirmwareDialog(IDialogService dialogService, IViewController viewController, string firmware = "no firmware information available") : this(dialogService)
        {
            this.viewController = viewController;
            var missingFirmware = string.Format(Resource.MissingFirmware, firmware);

            var contentBuilder = new StringBuilder();
            contentBuilder.Append(missingFirmware);
            // The first AppendLine ends the message line and the second leaves a blank line before
            // the hints.
            contentBuilder.AppendLine();
            contentBuilder.AppendLine();
            contentBuilder.AppendLine(Resources.UpdateDeviceFirmware);
            // This is a plain substring test, so firmware must not be null; on a match the
            // download hint is left out and the website command removed.
            if(!firmware.Contains("1.0.293"))
            {
                contentBuilder.AppendLine(Resources.SelsatiaDownloadMissingFirmware);
            }
            else
            {
                this.Commands.Remove(this.openSelsatiaWebSiteCommand);
            }

            this.Content = contentBuilder.ToString();
        }

        private static void OpenSelsatiaWebSite(MessageDialogCommand obj)
        {
            Process.Start(Resources.SelsatiaDownloadMissingFirmwareUrl);
        }

        private void OpenFirmwareDialog(MessageDialogCommand obj)
        {
            this.viewController.ShowFirmwareUpdate();
        }
    }
}
