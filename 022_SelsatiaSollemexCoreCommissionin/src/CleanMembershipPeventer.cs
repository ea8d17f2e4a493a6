/*
 * Suspends clean-devices membership handling for the lifetime of an instance: the constructor
 * deactivates the handler at once and Dispose reactivates it, so the guarded work belongs between
 * construction and disposal.
 */
using Selsatia.Sollemex.Core.Commissioning.Interfaces;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts;

namespace Selsatia.Sollemex.Core.Commissioning
{
    public class CleanMembershipPeventer : System.IDisposable, ICleanMembershipPeventer
    {
        private readonly ICleanDevicesMembershipHandler _cleanDevicesMembershipHandler;

        public CleanMembershipPeventer(ICleanDevicesMembershipHandler cleanDevicesMembershipHandler)
        {
            _cleanDevicesMembershipHandler = cleanDevicesMembershipHandler;
            _cleanDevicesMembershipHandler.Deactivate();
        }

        public void Dispose()
        {
            _cleanDevicesMembershipHandler.Reactivate();
        }
    }
}
