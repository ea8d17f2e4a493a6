namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts
{
    using Core.Contracts;
    using Core.Contracts.Components;
    using Models;

    /// <summary>
    /// Zone service specialised for security areas. It fetches the main area, pushes updates to an
    /// area, toggles arming order, and checks inevitability for an alarm component.
    /// </summary>
    public interface ISecurityAreaService: IZoneService
    {
        ISecurityAreaModel GetMainSecurityArea();

        void UpdateSecurityArea(ISecurityAreaModel securityAreaModel);

        void EnableArmingOrder(bool enabled);

        bool IsInevitabilityEnabled(IAlarmComponentModel componentModel);
    }
}
