/*
 * Finds the alarm component model that matches a hardware id inside one device package of the
 * injected package collection, returning null when the package is missing.
 */
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Model
{
    internal class AlarmDevicePackageQuery : IAlarmDevicePackageQuery
    {
        private readonly IDevicePackageCollectionQueryContained<IPackageDeviceModel> devicePackageCollection;

        public AlarmDevicePackageQuery(IDevicePackageCollectionQueryContained<IPackageDeviceModel> collection)
        {
            devicePackageCollection = collection;
        }

        public IPackageAlarmComponentModel GetAlarmComponent(string packageId, string hardwareId)
        {
            var package = devicePackageCollection[packageId];

            if (package == null)
            {
                return null;
            }

            // Only the package's first sub device is searched, and a package with no sub devices
            // yields null.
            var deviceSubDevice = package.SubDevices.FirstOrDefault();

            // The hardware id string is converted to AlarmHardwareId and only its TypeCode selects
            // the component; if the conversion gives null, null is passed on as the type code.
            return deviceSubDevice?.GetAlarmComponentByTypeCode(((AlarmHardwareId)hardwareId)?.TypeCode);
        }
    }
}
