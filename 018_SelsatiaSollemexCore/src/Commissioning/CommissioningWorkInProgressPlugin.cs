/*
 * Reports running commissioning processes as work in progress. While GetState is true, the project
 * and the application cannot be closed, but a new window may still be opened. The owner can pass a
 * close action through SetCloseDialogAction, and Navigate calls it before showing and opening the
 * commissioning popup.
 */
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.WorkInProgress;
using Selsatia.Sollemex.Core.Contracts.WorkInProgress.ProjectClose;
using Selsatia.Sollemex.Universal;
using System;
using System.Windows.Input;

namespace Selsatia.Sollemex.Core.Commissioning
{
    public class CommissioningWorkInProgressPlugin : IWorkInProgressPlugin, INavigationInformation, ISupportedActions
    {
        private readonly ICommissioningService commissioningService;
        private readonly IViewController viewController;
        private Action closeDialog;

        public CommissioningWorkInProgressPlugin(ICommissioningService commissioningService, IViewController viewController)
        {
            this.commissioningService = commissioningService;
            this.viewController = viewController;
        }

        public string Description => Resources.Resources.CommissioningWorkInProgressMessageDescription;

        /// <summary>
        /// Each read returns a new command bound to Navigate.
        /// </summary>
        public ICommand GoTo => new RelayCommand(Navigate);

        private void Navigate(object obj)
        {
            // The close action is optional; if SetCloseDialogAction was never called, the popup is
            // still shown and opened.
            closeDialog?.Invoke();
            viewController.ShowCommissioningPopup();
            viewController.OpenCommissioningPopup();
        }

        public string NavigateButtonContent => Resources.Resources.CommissioningWorkInProgressButton;

        public string Title => Resources.Resources.CommissioningWorkInProgressMessageTitle;

        public bool GetState()
        {
            // True as long as the commissioning service reports any running process.
            return commissioningService.AreProcessesRunning();
        }

        public bool? CanCloseProject => false;

        public bool? CanCloseObvobex => false;

        public bool? CanOpenNewWindow => true;

        public bool ProjectIndependent => false;

        public void SetCloseDialogAction(Action action)
        {
            closeDialog = action;
        }
    }
}
