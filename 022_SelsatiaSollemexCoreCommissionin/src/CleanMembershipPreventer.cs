/*
 * Suspends clean-devices membership handling while an instance is alive. The constructor
 * deactivates the handler and Dispose reactivates it, which suits a using block.
 */
namespace Selsatia.Sollemex.Core.Commissioning
{
    using System;

    using Interfaces;

    using Sollemex.Modules.SelsatiaDevice.Contracts;

    public class CleanMembershipPreventer : IDisposable, ICleanMembershipPeventer
    {
        private readonly ICleanDevicesMembershipHandler cleanDevicesMembershipHandler;

        public CleanMembershipPreventer(ICleanDevicesMembershipHandler cleanDevicesMembershipHandler)
        {
            this.cleanDevicesMembershipHandler = cleanDevicesMembershipHandler;
            // Deactivation happens as soon as the object exists.
            this.cleanDevicesMembershipHandler.Deactivate();
        }

        public void Dispose()
        {
            this.cleanDevicesMembershipHandler.Reactivate();
        }
    }
}
