/*
 * Asks the user at most once per device session whether to take data from the device or keep the
 * local data. Initialize starts a session with a device name and clears the asked flag. The first
 * GetUserDecision after that shows the dialog, and later calls return the stored answer. The
 * nested dialog builds a message dialog with two commands whose callbacks set the returned
 * decision.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using System;
using Selsatia.Sollemex.Resources;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge
{
    internal class DecisionController : IDecisionController
    {
        private readonly IDecisionDialog dialog;
        private bool userWasAsked;
        /// <summary>
        /// Cancel is the value held before any dialog has answered.
        /// </summary>
        private UserDecision userDecision = UserDecision.Cancel;
        private string deviceName;

        public DecisionController(IDecisionDialog dialog)
        {
            this.dialog = dialog;
        }

        public void Initialize(string deviceName)
        {
            this.userWasAsked = false;
            this.deviceName = deviceName;
        }

        public UserDecision GetUserDecision()
        {
            // Only the first call after Initialize reaches the dialog; later calls reuse the
            // stored answer, even if it was Cancel.
            this.userDecision = this.userWasAsked ? this.userDecision : this.dialog.Show(this.deviceName);
            this.userWasAsked = true;
            return this.userDecision;
        }

        internal class DecisionDialog : IDecisionDialog
        {
            private readonly Func<IDialogBase> messageDialogCreator;
            private readonly IViewController viewController;

            public DecisionDialog(Func<IDialogBase> messageDialogCreator,
                IViewController viewController)
            {
                this.messageDialogCreator = messageDialogCreator;
                this.viewController = viewController;
            }

            public UserDecision Show(string deviceName)
            {
                // Stays Cancel unless one of the command callbacks runs before this method
                // returns.
                var result = UserDecision.Cancel;
                var messageDialog = this.messageDialogCreator();
                messageDialog.Title = Resources.Resources.ProjectDiffersTitle;
                messageDialog.AutomationId = "deviceProjectDiffersDialog";
                messageDialog.AddCommand(x => { result = UserDecision.KeepDevice; },
                    Resources.Resources.MigrateDataFromDevice, true, "keepDeviceData");
                messageDialog.AddCommand(x => { result = UserDecision.KeepObvobex; }, Resources.Resources.KeepLocalData,
                    false, "keepObvobexData");
                messageDialog.Content = string.Format(Resources.Resources.ProjectDiffersContent, deviceName);
                messageDialog.Show();
                this.viewController.OpenCommissioningPopup();
                // Returns whatever the callbacks set by the time Show and OpenCommissioningPopup
                // have returned.
                return result;
            }
        }
    }
}
