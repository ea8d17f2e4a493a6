/*
 * Finds the package alarm component for a hardware id within a package.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    using Core.Contracts.Package;

    internal interface IAlarmDevicePackageQuery
    {
        IPackageAlarmComponentModel GetAlarmComponent(string packageId, string hardwareId);
    }
}
