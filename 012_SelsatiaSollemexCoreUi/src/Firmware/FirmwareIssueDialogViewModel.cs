/*
 * Fills a message dialog that explains a firmware compatibility problem and offers follow-up
 * actions. The caller picks one Set...Context method, which sets Title and Content from resource
 * strings. That method then appends command buttons for opening the download link, opening the
 * firmware update view, and cancelling. The download link is fixed in the constructor from the
 * newest release the release service reports, with a resource URL as fallback.
 */
using System.Diagnostics;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Core.Ui.Firmware
{
    using System;
    using Contracts;
    using Contracts.Releases;
    using Dialogs;
    using Interfaces.Dialogs;
    using Resources;
    using Universal.Extensions;

    public class FirmwareIssueDialogViewModel : MessageDialogViewModel, IFirmwareIssueDialogViewModel
    {
        /// <summary>
        /// Read from the assembly wrapper when the dialog is constructed.
        /// </summary>
        private readonly Version applicationVersion;
        private readonly IViewController viewController;
        private readonly string obvobexDownloadLink;

        public FirmwareIssueDialogViewModel(IDialogService dialogService, IViewController viewController, IAssembly assemblyWrapper, IObvobexReleaseService obvobexReleaseService)
            : base(dialogService)
        {
            this.viewController = viewController;
            this.applicationVersion = assemblyWrapper.Version;
            // Falls back to the resource URL when there is no new release or its URL is null,
            // empty or whitespace.
            obvobexDownloadLink = string.IsNullOrWhiteSpace(obvobexReleaseService.NewRelease?.Url)
                ? Resources.SelsatiaDownloadMissingFirmwareUrl
                : obvobexReleaseService.NewRelease.Url;
        }

        public void SetFirmwareMissingContext(string deviceVersion)
        {
            Title = String.Format(Resources.FirmwareIssueHeaderFirmwareMissing, deviceVersion);
            Content = Resources.FirmwareIssueContentFirmwareMissing;
            this.AddOpenSelsatiaWebSiteCommand();
            this.AddCancelCommand();
        }

        public void SetFirmwareOutdatedContext(string macAddress, string deviceVersion, string templateVersion)
        {
            // Both strings are turned into Version values, so the comparison is numeric per
            // component rather than textual.
            var deviceFirmwareVersion = deviceVersion.ToVersion();
            var compareVersion = templateVersion.ToVersion();
            Title = String.Format(Resources.FirmwareIssueHeaderNotCompatibleAddress, macAddress);

            // For example, device 1.2 against template 1.3 asks the user to update the device.
            // Device 1.3 against template 1.2, or equal versions, asks for a newer template
            // instead.
            if (deviceFirmwareVersion < compareVersion)
            {
                Content = Resources.FirmwareIssueContentUpdateDevice;
                this.AddOpenFirmwareUpdateDialogCommand();
            }
            else
            {
                Content = Resources.FirmwareIssueContentUpdateTemplate;
                this.AddOpenSelsatiaWebSiteCommand();
            }

            // Every context ends with a cancel command appended after its action commands.
            this.AddCancelCommand();
        }
        
        /// <summary>
        /// Shares its header format with the not-supported and application-outdated contexts and
        /// differs from them only in content text.
        /// </summary>
        public void SetFirmwareOutdatedContext(string templateName, string templateVersion)
        {
            Title = String.Format(Resources.FirmwareIssueHeaderNotCompatibleVersion, templateName, templateVersion);
            Content = Resources.FirmwareIssueContentTemplateMismatch;
            this.AddOpenSelsatiaWebSiteCommand();
            this.AddCancelCommand();
        }
        
        public void SetFirmwareNotSupportedContext(string templateName, string templateVersion)
        {
            Title = String.Format(Resources.FirmwareIssueHeaderNotCompatibleVersion, templateName, templateVersion);
            Content = Resources.FirmwareIssueContentTemplateOutdated;
            this.AddOpenSelsatiaWebSiteCommand();
            this.AddCancelCommand();
        }

        public void SetApplicationOutdatedContext(string templateName, string templateVersion, string minObvobexVersion)
        {
            Title = String.Format(Resources.FirmwareIssueHeaderNotCompatibleVersion, templateName, templateVersion);
            // The minimum version is placed into the content text, while the header names the
            // template and its version.
            Content = String.Format(Resources.FirmwareIssueContentApplicationOutdated, minObvobexVersion);
            this.AddOpenSelsatiaWebSiteCommand();
            this.AddCancelCommand();
        }

        private void OpenSelsatiaWebSite(MessageDialogCommand obj)
        {
            // Hands the link chosen in the constructor to Process.Start.
            Process.Start(obvobexDownloadLink);
        }

        private void OpenFirmwareUpdateDialog(MessageDialogCommand obj)
        {
            // Opens the firmware update view with both arguments null.
            viewController.ShowFirmwareUpdate(null, null);
        }

        private void AddOpenFirmwareUpdateDialogCommand()
        {
            Commands.Add(new MessageDialogCommand(this.OpenFirmwareUpdateDialog, Resources.OpenFirmwareDialog));
        }

        private void AddOpenSelsatiaWebSiteCommand()
        {
            Commands.Add(new MessageDialogCommand(this.OpenSelsatiaWebSite, Resources.VisitSelsatiaWebSite));
        }

        private void AddCancelCommand()
        {
            Commands.Add(new MessageDialogCommand(this.Close, Resources.Cancel, true));
        }

        /// <summary>
        /// Explicit interface implementation that forwards to the base class Close.
        /// </summary>
        void IDialogBase.Close(MessageDialogCommand result)
        {
            base.Close(result);
        }
    }
}
