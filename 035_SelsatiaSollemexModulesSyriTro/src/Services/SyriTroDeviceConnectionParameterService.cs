/*
 * Keeps the temperature parameters of one device type's first sub-device in step with its DualTec
 * connections. For a physical device of type G1DeviceType, SetParameter finds the sub-device's
 * Temperature channel, asks the connection service for its connected consumers and drops those the
 * returned predicate marks as ignored. If any remain, Temperature is enabled with WriteCyclic "1";
 * otherwise it is disabled and WriteCyclic gets its default back. The sub-device is then updated
 * in the caller's repository; other device types, a missing channel or a null consumer list change
 * nothing.
 */
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;

namespace Selsatia.Sollemex.Modules.SyriTro.Services
{
    public class SyriTroDeviceConnectionParameterService : ISyriTroDeviceConnectionParameterService
    {
        private const string G1DeviceType = "GIG1LXKXIP";
        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        private readonly IChannelService channelService;
        private readonly IDualTecConnectionService dualTecConnectionService;

        public SyriTroDeviceConnectionParameterService(IDevicesCollectionProvider devicesCollectionProvider, IChannelService channelService, IDualTecConnectionService dualTecConnectionService)
        {
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.channelService = channelService;
            this.dualTecConnectionService = dualTecConnectionService;
        }

        public void SetParameter(IPhysicalDeviceModel physicalDeviceModel, IRepository repository)
        {
            if (CanSetG1Parameter(physicalDeviceModel))
            {
                var subDeviceModel = GetSubDevice(physicalDeviceModel, repository);
                if (subDeviceModel == null)
                {
                    return;
                }

                var channels = channelService.GetChannels(subDeviceModel);
                // The logical name must match exactly and with case; a null channel list also ends
                // the method here.
                var channel = channels?.FirstOrDefault(channel => channel.LogicalName.Equals("Temperature"));
                if (channel != null)
                {
                    // The out predicate is optional: when it is null, every returned consumer
                    // counts.
                    System.Collections.Generic.IEnumerable<ISlotConnectableChannel> connectables = dualTecConnectionService.GetConnectedConsumers(channel, repository, out var ignore);
                    if (connectables != null)
                    {
                        if (ignore != null)
                        {
                            connectables = connectables.Where(connectable => !ignore(connectable)); // We ignore those channels that are meant to be ignored.
                        }

                        // Example: three consumers of which two are ignored leave one, so
                        // Temperature is enabled with WriteCyclic "1"; with all three ignored, the
                        // default is restored.
                        if (connectables.Any())
                        {
                            SetParameters(subDeviceModel, true, "1");
                        }
                        else
                        {
                            SetParameters(subDeviceModel, false, subDeviceModel.Parameters["Temperature.WriteCyclic"].DefaultValue); // Set it back to default.
                        }

                        // Runs after either branch, so the sub-device is updated even when the
                        // values did not change.
                        repository.Update(subDeviceModel);
                    }
                }
            }
        }

        /// <summary>
        /// Both values are set in one place so Enabled and WriteCyclic are always written as a
        /// pair.
        /// </summary>
        private static void SetParameters(ISubDeviceModel subDeviceModel, bool enabled, string writeCyclic)
        {
            subDeviceModel.Parameters["Temperature.Enabled"].SetValue(enabled);
            subDeviceModel.Parameters["Temperature.WriteCyclic"].SetValue(writeCyclic);
        }

        private bool CanSetG1Parameter(IPhysicalDeviceModel physicalDeviceModel)
        {
            // Exact, case-sensitive comparison of the device Type string.
            return physicalDeviceModel.Type.Equals(G1DeviceType);
        }

        private ISubDeviceModel GetSubDevice(IPhysicalDeviceModel physicalDeviceModel, IRepository repository)
        {
            // Takes the first sub-device the provider returns; further sub-devices are not
            // touched.
            return devicesCollectionProvider.GetSubDevices<ISubDeviceModel>(physicalDeviceModel, repository).First();
        }
    }
}
