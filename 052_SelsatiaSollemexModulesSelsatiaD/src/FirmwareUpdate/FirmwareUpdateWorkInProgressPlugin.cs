/*
 * Tells the work-in-progress framework whether any firmware update is running and offers a button
 * that leads to the firmware update view. GetState scans the service's items. GoTo runs Navigate,
 * which first calls the close action given through SetCloseDialogAction and then asks the view
 * controller to show the firmware update view.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.WorkInProgress;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.FirmwareUpdate;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Properties;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.Interfaces;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate
{
    using Resources = Selsatia.Sollemex.Modules.SelsatiaDevice.Properties.Resources;

    public class FirmwareUpdateWorkInProgressPlugin : IWorkInProgressPlugin
    {
        private readonly IFirmwareUpdateService firmwareUpdateService;
        private readonly IViewController viewController;
        private Action closeDialog;

        public FirmwareUpdateWorkInProgressPlugin(IFirmwareUpdateService firmwareUpdateService, IViewController viewController)
        {
            this.firmwareUpdateService = firmwareUpdateService;
            this.viewController = viewController;
            GoTo = new RelayCommand(Navigate);
        }

        public string Description
        {
            get { return Resources.FirmwareUpdateWorkInProgressMessageDescription; }
        }

        public string Title
        {
            get { return Resources.FirmwareUpdateWorkInProgressMessageTitle; }
        }

        public bool ProjectIndependent
        {
            get { return true; }
        }

        public ICommand GoTo { get; }

        public string NavigateButtonContent
        {
            get { return Resources.FirmwareUpdateWorkInProgressButton; }
        }

        public bool? CanCloseProject
        {
            get { return null; }
        }

        public bool? CanCloseObvobex
        {
            get { return true; }
        }

        public bool? CanOpenNewWindow
        {
            get { return null; }
        }

        public bool GetState()
        {
            // Items whose Progress is null have never been updated, so they are skipped. A list
            // with no started updates reports false.
            return firmwareUpdateService.Items.Any(me => me.Progress != null && me.Progress.IsRunning);
        }

        public void SetCloseDialogAction(Action action)
        {
            closeDialog = action;

        }

        private void Navigate(object obj)
        {
            // If SetCloseDialogAction was never called, closeDialog is null and only the view is
            // shown.
            closeDialog?.Invoke();
            viewController.ShowFirmwareUpdate();
        }
    }
}
