/*
 * Zone service specialised for security areas: fetches the main area, saves area changes, toggles
 * arming order and checks inevitability for a component.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    public interface ISecurityAreaService : IZoneService
    {
        ISecurityAreaModel GetMainSecurityArea();

        void UpdateSecurityArea(ISecurityAreaModel securityAreaModel);

        void DisableArmingOrder(bool isDisabled);

        bool IsInevitabilityEnabled(IAlarmComponentModel componentModel);
    }
}
