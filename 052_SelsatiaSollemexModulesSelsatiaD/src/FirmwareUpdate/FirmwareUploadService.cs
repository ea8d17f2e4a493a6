/*
 * Uploads a firmware package to a device over a pooled stateful connection, then either reboots
 * the device or marks the operation completed. Upload gets the connection and connection info for
 * the device id and builds the update URI from the catalog item's XML-RPC URL and port. It wraps
 * the catalog item in a DevicePackageAdapter that is disposed once the upload and follow-up steps
 * finish, and turns failure results into exceptions. An optional reset flag given at construction
 * overrides the device's answer about rebooting. RebootDevice uses the connection's own Reboot
 * when HasGds is set, otherwise it sends a serialized reset-device request through an XML-RPC
 * client.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate
{
    using System;
    using System.Net;
    using System.Security.Authentication;
    using System.Text;
    using System.Threading.Tasks;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Discovery;
    using Selsatia.Sollemex.Core.Contracts.GdsApi;
    using Selsatia.Sollemex.Core.Contracts.Package;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.Interfaces;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.TransportLayer;
    using Selsatia.Sollemex.Universal.Interfaces.Progress;
    using log4net;
    using Universal.Logging;

    public class FirmwareUploadService : IFirmwareUploadService
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(FirmwareUploadService));
        private readonly ICatalogItemFirmwareService catalogService;
        /// <summary>
        /// Null means follow the device's response; true forces a reboot and false forces
        /// completion without one, in both cases after the failure checks.
        /// </summary>
        private readonly bool? reset;
        private readonly IStatefulConnectionPool statefulConnectionPool;
        /// <summary>
        /// Invoked with the device credentials each time a reboot has to go through XML-RPC.
        /// </summary>
        private readonly Func<ICredentials, IDataApplicationLayerProvider> createFwuDalProvider;
        private readonly IDeviceResolver deviceResolver;

        public FirmwareUploadService(ICatalogItemFirmwareService catalogService, IStatefulConnectionPool statefulConnectionPool, Func<ICredentials, IDataApplicationLayerProvider> createFwuDalProvider, IDeviceResolver deviceResolver, bool? reset = null)
        {
            this.catalogService = catalogService;
            this.statefulConnectionPool = statefulConnectionPool;
            this.reset = reset;
            this.deviceResolver = deviceResolver;
            this.createFwuDalProvider = createFwuDalProvider;
        }

        /// <summary>
        /// Forwards to Upload, so exceptions thrown there surface through the returned task.
        /// </summary>
        public Task UploadAsync(IPackageDeviceModel catalogItem, string deviceId, IDiscoveredDeviceModel discoveredDeviceModel, IProgress progress)
        {
            return this.Upload(catalogItem, deviceId, discoveredDeviceModel, progress);
        }

        private async Task Upload(IPackageDeviceModel catalogItem, string deviceId, IDiscoveredDeviceModel discoveredDeviceModel, IProgress progress)
        {
            Log.Info($"Start upload of {catalogItem} to {discoveredDeviceModel}");

            var deviceConnection = this.statefulConnectionPool.GetConnection(deviceId);
            var connectionInfo = this.deviceResolver.GetDeviceConnectionInfo(deviceId);
            // The same URI is used both for the upload and for a later XML-RPC reboot.
            var deviceUrl = connectionInfo.GetFirmwareUpdateUri(catalogItem.XmlRpcUrl.ToString(), catalogItem.XmlRpcPort);
            using (var devicePackageAdapter = new DevicePackageAdapter(catalogItem, this.catalogService))
            {
                var response = await deviceConnection.UploadFirmwareAsync(devicePackageAdapter, deviceUrl, connectionInfo.Credentials, progress).ConfigureAwait(false);

                // These three checks run before the reset override, so a forced reset never hides
                // them. Busy and Offline carry a five-minute TimeSpan in the exception, while
                // Unauthorized becomes an AuthenticationException.
                if (response.Equals(FirmwareUpdateResult.Unauthorized))
                {
                    throw new AuthenticationException("Authentication failed.");
                }
                if (response.Equals(FirmwareUpdateResult.Busy))
                {
                    throw new FirmwareUploadException(TimeSpan.FromMinutes(5), "Device is currently busy.");
                }

                if (response.Equals(FirmwareUpdateResult.Offline))
                {
                    throw new FirmwareUploadException(TimeSpan.FromMinutes(5), "Device is currently unavailable.");
                }

                // With reset set, any other response is ignored. For example, reset=false with a
                // ResetNeeded response still only calls OperationCompletedAsync(true).
                if (this.reset != null)
                {
                    Log.DebugFormat("Device FirmwareUploadResponse ignored [Reset={0}]", this.reset.Value);
                    if (this.reset.Value)
                    {
                        await this.RebootDevice(deviceConnection, deviceUrl, connectionInfo.Credentials).ConfigureAwait(false);
                    }
                    else
                    {
                        await deviceConnection.OperationCompletedAsync(true).ConfigureAwait(false);
                    }
                }
                else if (response == FirmwareUpdateResult.ResetNeeded)
                {
                    // Without an override, ResetNeeded reboots and ResetNotRequired completes. Any
                    // other result reaches neither call.
                    await this.RebootDevice(deviceConnection, deviceUrl, connectionInfo.Credentials).ConfigureAwait(false);
                }
                else if (response == FirmwareUpdateResult.ResetNotRequired)
                {
                    await deviceConnection.OperationCompletedAsync(true).ConfigureAwait(false);
                }
            }

            Log.Info($"Finished upload of {catalogItem} to {discoveredDeviceModel?.ToString()}");
        }

        private async Task RebootDevice(IStatefulDeviceConnection deviceConnection, Uri deviceUrl, ICredentials credentials)
        {
            Log.InfoFormat("Trying to reboot Device {0} ", deviceUrl);
            // Devices with HasGds reboot through the connection itself; every other device gets an
            // XML-RPC ExecuteOperation call.
            if (deviceConnection.HasGds)
            {
                Log.InfoFormat("Device {0} rebooting with Gds", deviceUrl);
                await deviceConnection.Reboot().ConfigureAwait(false);
            }
            else
            {
                var client = this.createFwuDalProvider.Invoke(credentials).CreateXmlRpc(deviceUrl, KnxDevices.Models.GipsDefinitions.XmlRpcWebRequestTimeoutInMs);
                var deviceExecuteOperationRequest = new DeviceExecuteOperationXml { Code = DeviceExecuteOperationXmlCode.ResetDevice };
                // The request is serialized to a string once, outside the delegate, so invoking
                // the delegate only performs the call.
                var resetRequest = deviceExecuteOperationRequest.Serialize(Encoding.UTF8).ToString();
                try
                {
                    // The delegate is handed to the connection, which decides when to run the
                    // client call.
                    await deviceConnection.RebootWithXmlRpcAsync(delegate ()
                    {
                        client.Invoke(string.Empty, KnxDevices.Models.GipsDefinitions.XmlRpcExecuteOperationServiceId, resetRequest);
                    }).ConfigureAwait(false);
                }
                catch (Exception exception)
                {
                    // A failure whose InnerException is a WebException is logged as the device
                    // rebooting and swallowed. Any other exception is rethrown with its stack
                    // trace kept.
                    if (exception.InnerException is WebException)
                    {
                        Log.InfoFormat("Device {0} rebooting with XmlRpc", deviceUrl);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
        }
    }
}
