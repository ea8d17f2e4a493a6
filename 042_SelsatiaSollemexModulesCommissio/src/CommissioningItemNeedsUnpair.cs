/*
 * Reports, as a work-in-progress entry, whether any commissioning item still waits for an unpair
 * or ended with an unpair error, and offers a button that opens the commissioning popup. The host
 * hands in a close action through SetCloseDialogAction, and the GoTo command runs Navigate, which
 * closes the dialog and then opens the popup. GetState reads the item provider each time it is
 * called, so its answer follows the provider's current list.
 */
using System.Linq;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.WorkInProgress;
using Selsatia.Sollemex.Modules.Commissioning.Contracts;
using Selsatia.Sollemex.Modules.Commissioning.Properties;
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Modules.Commissioning {
   public class CommissioningItemNeedsUnpair : IWorkInProgressPlugin {

      private readonly ICommissioningItemModelProvider commissioningItemModelProvider;

      private readonly Selsatia.Sollemex.Core.Contracts.IViewController viewController;
      private System.Action closeDialog;

      public CommissioningItemNeedsUnpair( ICommissioningItemModelProvider commissioningItemModelProvider, 
                                           Selsatia.Sollemex.Core.Contracts.IViewController viewController ) {
         this.commissioningItemModelProvider = commissioningItemModelProvider;
         this.viewController = viewController;
      }


      public string Title {
         get {
            return Properties.Resources.CommissioningItemNeedsUnpairMessageTitle;
         }
      }


      public bool ProjectIndependent {
         get {
            return false;
         }
      }


      public string NavigateButtonContent {
         get {
            return Properties.Resources.CommissioningItemNeedsUnpairButton;
         }
      }


      public string Description {
         get {
            return Properties.Resources.CommissioningItemNeedsUnpairMessageDescription;
         }
      }


      public ICommand GoTo {
         get {
            // Each read builds a new command that wraps Navigate.
            return new RelayCommand(Navigate);
         }
      }


      // No opinion on closing the project or the program or on opening a new window.
      public bool? CanCloseProject => null;

      public bool? CanCloseObvobex => null;

      public bool? CanOpenNewWindow => null;

      /// <summary>
      /// Navigate closes the work-in-progress dialog through this action.
      /// </summary>
      public void SetCloseDialogAction(System.Action action) {
         closeDialog = action;
      }

      public bool GetState() {
         if ( commissioningItemModelProvider.CommissioningItems != null ) {
            // True as soon as one item has the action Unpair or ErrorDuringUnpair; an empty list
            // gives false.
            return commissioningItemModelProvider.CommissioningItems.Any(me => me.CommissioningAction == CommissioningActionType.Unpair || me.CommissioningAction == CommissioningActionType.ErrorDuringUnpair);
         }
         else {
            // With no item list there is nothing to unpair, so the entry stays inactive.
            return false;


         }
      }


      private void Navigate( object obj ) {
         // The null check lets Navigate run before SetCloseDialogAction was ever called; the popup
         // still opens.
         closeDialog?.Invoke();
         viewController.OpenCommissioningPopup();
      }
   }
}
