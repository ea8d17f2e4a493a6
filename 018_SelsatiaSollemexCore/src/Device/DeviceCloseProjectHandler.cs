/*
 * Disconnects devices when a project closes. The constructor subscribes to ClosingProjectEvent.
 * Start is empty and exists for Autofac's IStartable: the container creates such instances when it
 * is built, so the subscription is in place early.
 */
namespace Selsatia.Sollemex.Core.Device
{
    using System.Linq;

    using Autofac;

    using Contracts.GdsApi;
    using Contracts.Discovery;
    using Contracts.Device;
    using Contracts.Projects;

    using Prism.Events;

    public class DeviceCloseProjectHandler : IStartable
    {
        private readonly IDiscoveredDeviceCollection discoveredDeviceCollection;
        private readonly IStatefulConnectionPool connectionPool;
        private readonly IDevicePasswordService devicePasswordService;

        public DeviceCloseProjectHandler(IDiscoveredDeviceCollection discoveredDeviceCollection, IStatefulConnectionPool connectionPool, IDevicePasswordService devicePasswordService, IEventAggregator eventAggregator)
        {
            this.discoveredDeviceCollection = discoveredDeviceCollection;
            this.connectionPool = connectionPool;
            this.devicePasswordService = devicePasswordService;

            eventAggregator?.GetEvent<ClosingProjectEvent>()?.Subscribe(_ => this.DisconnectDevices());
        }

        public void DisconnectDevices()
        {
            // Iterates a ToArray copy, so changes to the discovered collection during the
            // disconnects don't disturb the loop.
            foreach (var device in this.discoveredDeviceCollection.ToArray())
            {
                var connection = this.connectionPool?.GetConnection(device.Uid);
                if (connection is { IsConnected: true })
                {
                    if (this.DevicePasswordIsProjectPassword(device))
                    {
                        // Only connected devices whose Uid has no entry in the password service
                        // are disconnected. DisconnectAsync is started and not awaited.
                        connection.DisconnectAsync();
                    }
                }
            }
        }

        /// <inheritdoc />
        public void Start()
        {
        }

        private bool DevicePasswordIsProjectPassword(IDiscoveredDeviceModel discoveredDevice)
        {
            return !this.devicePasswordService.Contains(discoveredDevice.Uid);
        }
    }
}
