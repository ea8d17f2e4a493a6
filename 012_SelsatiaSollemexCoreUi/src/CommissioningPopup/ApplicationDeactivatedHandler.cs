/*
 * Ties the commissioning popup to application focus while commissioning enforcement is active.
 * Activating the application opens the popup through the view controller, and deactivating it
 * marks the commissioning window as closed. Both subscriptions are made in the constructor.
 */
namespace Selsatia.Sollemex.Core.Ui.CommissioningPopup
{
    using System;
    using Selsatia.Sollemex.Core.Contracts.Commissioning;
    using Selsatia.Sollemex.Universal.Interfaces;

    /// <inheritdoc />
    internal class ApplicationDeactivatedHandler
    {
        private readonly ViewController viewController;
        private readonly ICommissioningEnforcement commissioningViewEnforcement;

        /// <inheritdoc />
        public ApplicationDeactivatedHandler(IApplication application1, ViewController viewController, ICommissioningEnforcement commissioningViewEnforcement)
        {
            this.viewController = viewController;
            this.commissioningViewEnforcement = commissioningViewEnforcement;
            application1.Deactivated += this.OnApplicationDeactivation;
            application1.Activate += this.OnApplicationActivation;
        }

        private void OnApplicationActivation(object sender, EventArgs e)
        {
            // Enforcement is checked each time the event fires, so a change to Active takes effect
            // without subscribing again.
            if (this.commissioningViewEnforcement.Active)
            {
                this.viewController.OpenCommissioningPopup();
            }
        }

        private void OnApplicationDeactivation(object sender, EventArgs e)
        {
            if (this.commissioningViewEnforcement.Active)
            {
                // Only the open flag is cleared here; the popup is reopened through
                // OpenCommissioningPopup on the next activation.
                this.viewController.IsCommissioningWindowOpen = false;
            }
        }
    }
}
