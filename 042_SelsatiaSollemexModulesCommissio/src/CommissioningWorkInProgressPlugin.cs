/*
 * Reports whether any commissioning process is still running, and answers false to CanCloseProject
 * and CanCloseObvobex while offering a button that opens the commissioning popup. The host sets a
 * close action through SetCloseDialogAction, and the GoTo command runs Navigate, which closes the
 * dialog and then opens the popup.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.WorkInProgress;
using Selsatia.Sollemex.Modules.Commissioning.Contracts;
using Selsatia.Sollemex.Modules.Commissioning.Properties;
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Modules.Commissioning {

   public class CommissioningWorkInProgressPlugin : IWorkInProgressPlugin {

      private readonly ICommissioningService commissioningService;
      private readonly Selsatia.Sollemex.Core.Contracts.IViewController viewController;
      private System.Action closeDialog;

      public CommissioningWorkInProgressPlugin( ICommissioningService commissioningService, Selsatia.Sollemex.Core.Contracts.IViewController viewController ) {
         this.commissioningService = commissioningService;
         this.viewController = viewController;
      }


      public string Description {
         get {
            return Properties.Resources.CommissioningWorkInProgressMessageDescription;
         }
      }


      /// <summary>
      /// A new command that wraps Navigate is created on each read.
      /// </summary>
      public ICommand GoTo {
         get {
            return new RelayCommand(Navigate);
         }
      }


      public string NavigateButtonContent {
         get {
            return Properties.Resources.CommissioningWorkInProgressButton;
         }
      }


      public string Title {
         get {
            return Properties.Resources.CommissioningWorkInProgressMessageTitle;
         }
      }


      public bool ProjectIndependent {
         get {
            return false;
         }
      }


      // A running download keeps the project and the program open; a new window may open.
      public bool? CanCloseProject => false;

      public bool? CanCloseObvobex => false;

      public bool? CanOpenNewWindow => true;

      /// <summary>
      /// Navigate closes the work-in-progress dialog through this action.
      /// </summary>
      public void SetCloseDialogAction(Action action) {
         closeDialog = action;
      }

      public bool GetState() {
         // Queries the service on every call: true while at least one process's progress reports
         // IsRunning, false for an empty process list.
         return commissioningService.GetProcesses().Any(me => me.Value.Progress.IsRunning == true);

      }

      private void Navigate( object obj ) {
         // The null check lets Navigate run even if no close action was set.
         closeDialog?.Invoke();
         viewController.OpenCommissioningPopup();
      }
   }
}
