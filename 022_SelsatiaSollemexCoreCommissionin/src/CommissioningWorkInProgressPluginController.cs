/*
 * Tracks which models currently have a commissioning process running and exposes that as a
 * bindable flag for a work-in-progress message. Start and Stop add and remove models from a shared
 * set, and AreProcessesRunning mirrors whether that set is non-empty. The GoTo command first runs
 * the close action registered through SetCloseDialogAction, then asks the view controller to open
 * the commissioning popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Commissioning.Interfaces;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Mvvm;

namespace Selsatia.Sollemex.Core.Commissioning
{
    internal class CommissioningWorkInProgressPluginController : NotifyBindableBase, ICommissioningWorkInProgressPluginController
    {
        private readonly IViewController viewController;

        /// <summary>
        /// Models with a running process, compared by their default equality; because this is a
        /// set, starting the same model twice still needs only one Stop to clear it.
        /// </summary>
        private readonly HashSet<object> runningItems = new HashSet<object>();

        private Action closeDialog;

        public CommissioningWorkInProgressPluginController(IViewController viewController)
        {
            this.viewController = viewController;
        }

        public string Description => Resources.Resources.CommissioningWorkInProgressMessageDescription;

        /// <summary>
        /// A new RelayCommand is built on every read of this property.
        /// </summary>
        public ICommand GoTo => new RelayCommand(this.Navigate);

        public bool? CanCloseProject => false;

        public bool? CanCloseObvobex => false;

        public bool? CanOpenNewWindow => true;

        public string NavigateButtonContent => Resources.Resources.CommissioningWorkInProgressButton;

        public string Title => Resources.Resources.CommissioningWorkInProgressMessageTitle;

        public bool AreProcessesRunning { get => this.Get<bool>(); set => this.Set(value); }

        public void SetCloseDialogAction(Action action)
        {
            this.closeDialog = action;
        }

        public bool GetState()
        {
            return this.runningItems.Any();
        }

        public void Start(object model)
        {
            this.runningItems.Add(model);
            this.AreProcessesRunning = true;
        }

        public void Stop(object model)
        {
            this.runningItems.Remove(model);

            // Recomputed from the set rather than forced to false, so the flag stays true while
            // other models are still running.
            this.AreProcessesRunning = this.GetState();
        }

        private void Navigate(object obj)
        {
            this.closeDialog?.Invoke();
            this.viewController.OpenCommissioningPopup();
        }
    }
}
