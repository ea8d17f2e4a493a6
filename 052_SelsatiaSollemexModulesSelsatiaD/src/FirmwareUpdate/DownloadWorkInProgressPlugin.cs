/*
 * Exposes the package download service as a work-in-progress entry. GetState reports whether any
 * package download is still running, and the GoTo command takes the user to the available updates
 * view. The dialog that shows this entry supplies its close action through SetCloseDialogAction so
 * that GoTo can close it.
 */
using System;
using System.Windows.Input;

using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.WorkInProgress;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.FirmwareUpdate;
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate
{
    public class DownloadWorkInProgressPlugin : IWorkInProgressPlugin, INavigationInformation, ISupportedActions
    {
        private readonly IDownloadPackageService downloadPackageService;
        private readonly IViewController viewController;
        private readonly ICurrentProjectProvider projectProvider;

        /// <summary>
        /// Null until SetCloseDialogAction is called, and GotoUpdatePopup skips closing the dialog
        /// while it is null.
        /// </summary>
        private Action closeDialog;

        public DownloadWorkInProgressPlugin(IDownloadPackageService downloadPackageService,
            IViewController viewController, ICurrentProjectProvider projectProvider)
        {
            this.downloadPackageService = downloadPackageService;
            this.viewController = viewController;
            this.projectProvider = projectProvider;
            this.GoTo = new RelayCommand(this.GotoUpdatePopup, false);
        }

        public string Description => Selsatia.Sollemex.Resources.Resources.DownloadWorkInProgressPluginDescription;

        public ICommand GoTo { get; }

        public string Title => Selsatia.Sollemex.Resources.Resources.DownloadWorkInProgressPluginTitle;

        public bool ProjectIndependent => true;

        public string NavigateButtonContent => Selsatia.Sollemex.Resources.Resources.DownloadWorkInProgressPluginButtonContent;

        public bool? CanCloseProject => null;

        public bool? CanCloseObvobex => true;

        public bool? CanOpenNewWindow => null;


        /// <summary>
        /// True while at least one download task has not completed, as counted by the download
        /// service.
        /// </summary>
        public bool GetState()
        {
            return this.downloadPackageService.AnyDownloadInProgress();
        }

        public void SetCloseDialogAction(Action action)
        {
            this.closeDialog = action;
        }

        /// <summary>
        /// Closes the dialog first, then any open project, and only then shows and opens the
        /// available updates view.
        /// </summary>
        private void GotoUpdatePopup(object obj)
        {
            this.closeDialog?.Invoke();
            if (this.projectProvider.IsProjectOpen())
            {
                this.projectProvider.CloseProject();
            }

            this.viewController.ShowAvailableUpdates();
            this.viewController.OpenAvailableUpdates();
        }
    }
}
