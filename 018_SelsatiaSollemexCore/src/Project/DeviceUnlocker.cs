/*
 * As a project-opening step, finds every device in every device collection that has a non-empty
 * device id, takes a connection for each from the pool and starts connecting them all at once.
 * Execute returns at once with an all-false, empty result. The combined connect task is kept, so
 * awaiting this object waits for every connection attempt.
 */
namespace Selsatia.Sollemex.Core.Project
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.GdsApi;
    using Selsatia.Sollemex.Core.Contracts.Projects;
    using Selsatia.Sollemex.Universal.Extensions;
    using Selsatia.Sollemex.Universal.Interfaces;

    internal class DeviceUnlocker
        : IAdditionalOpenProjectOperation
        , IAsyncConstructor
    {
        private readonly Lazy<IDevicesCollectionProvider> devicesProvider;
        private readonly IStatefulConnectionPool connectionPool;

        public DeviceUnlocker(Lazy<IDevicesCollectionProvider> devicesProvider, IStatefulConnectionPool connectionPool)
        {
            this.devicesProvider = devicesProvider;
            this.connectionPool = connectionPool;
        }

        public AdditionalOpenProjectOperationResult Execute(IProjectModel projectModel)
        {
            // ToList forces the pool lookups to run here, before the connect calls start.
            var deviceConnections = this.devicesProvider.Value.GetDeviceCollections().ToArray()
                .SelectMany().Where(IsPaired).Select(pdm => this.connectionPool.GetConnection(pdm.DeviceId)).ToList();

            this.awaiter = Task.WhenAll(deviceConnections.Select(c => c.ConnectAsync(false)))
                .GetAwaiter();
            return new AdditionalOpenProjectOperationResult(false, false, string.Empty);
        }

        private System.Runtime.CompilerServices.TaskAwaiter awaiter;

        public System.Runtime.CompilerServices.TaskAwaiter GetAwaiter()
        {
            return awaiter;
        }

        private static bool IsPaired(IPhysicalDeviceModel device)
        {
            // A device counts as paired when its id is neither null nor empty.
            return false == string.IsNullOrEmpty(device.DeviceId);
        }
    }
}
