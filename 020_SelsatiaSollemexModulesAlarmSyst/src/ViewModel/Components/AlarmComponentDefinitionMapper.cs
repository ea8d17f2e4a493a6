/*
 * Looks up the type code of an alarm component from its type URN by searching each alarm component
 * of each sub-device in every available device package. It first makes sure the package collection
 * is initialized. When nothing matches, it logs an error and returns null.
 */
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Logging;
using log4net;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel.Components
{
    public class AlarmComponentDefinitionMapper : IAlarmComponentDefinitionMapper
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(AlarmComponentDefinitionMapper));
        private readonly IAvailableDevicePackageCollection availableDevicePackageCollection;

        public AlarmComponentDefinitionMapper(IAvailableDevicePackageCollection availableDevicePackageCollection)
        {
            this.availableDevicePackageCollection = availableDevicePackageCollection;
        }

        public async Task<string> GetComponentTypeCode(string typeUrn, IAlarmComponentModel component)
        {
            // Initialization is awaited on every call, so the collection is ready before it is
            // enumerated.
            await availableDevicePackageCollection.InitializeAsync();
            // The first match ends all three loops, so a URN listed in several packages resolves
            // to whichever package is enumerated first.
            foreach (IPackageDeviceModel device in availableDevicePackageCollection)
                foreach (IPackageSubDeviceModel subDevice in device.SubDevices)
                    foreach (IPackageAlarmComponentModel componentModel in subDevice.AlarmComponents)
                        if (componentModel.TypeUrn == typeUrn)
                            return componentModel.TypeCode;

            // The component argument is used only in this log message.
            Log.Error($"No component type code found for {typeUrn} in device package {component}.");

            // An unknown URN gives callers null rather than an exception.
            return null;
        }
    }
}
