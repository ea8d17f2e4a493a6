/*
 * Holds one immutable result line for a firmware update: a message and, optionally, help text with
 * a link.
 */
namespace Selsatia.Sollemex.Core.Ui.Firmware
{
    using System;

    public class FirmwareUpdateResultDetail : IFirmwareUpdateResultDetail
    {
        public FirmwareUpdateResultDetail(string message, string helpText = null, string helpLink = null)
        {
            this.Message = message;
            // Help is shown only when both text and link are given and not whitespace. If either
            // is missing, ShowHelp stays false and both help properties stay null.
            if (!String.IsNullOrWhiteSpace(helpText) && !String.IsNullOrWhiteSpace(helpLink))
            {
                ShowHelp = true;
                HelpText = helpText;
                HelpLink = helpLink;
            }
        }

        public string Message { get; }
        public Boolean ShowHelp { get; }
        public string HelpText { get; }
        public string HelpLink { get; }
    }
}
