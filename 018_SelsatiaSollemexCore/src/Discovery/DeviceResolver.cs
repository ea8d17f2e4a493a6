using System;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Logging;
using JetBrains.Annotations;
using log4net;

namespace Selsatia.Sollemex.Core.Discovery
{
    /// <summary>
    /// Implements the device discovery API for most of the device applications.
    /// </summary>
    public class DeviceResolver : IDeviceResolver
    {
        /// <summary>
        /// One logger is shared by all instances; it is used only to trace how connection info is
        /// built from a discovered device.
        /// </summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(DeviceResolver));
        [NotNull]
        private readonly IDiscoveredDeviceCollection discoveredDeviceCollection;
        [NotNull]
        private readonly IDevicePasswordService passwordService;

        /// <summary>
        /// Creates a new instance of the <see cref="DeviceResolver" /> class.
        /// </summary>
        /// <param name="discoveredDeviceCollection">The provider for the discovered devices.</param>
        /// <param name="passwordService">The device password service.</param>
        /// <exception cref="ArgumentNullException"><paramref name="discoveredDeviceCollection" /> is <c>null</c>.</exception>
        public DeviceResolver([NotNull] IDiscoveredDeviceCollection discoveredDeviceCollection, [NotNull] IDevicePasswordService passwordService)
        {
            // Only the collection is checked here. A null password service is accepted and only
            // fails later, when connection info is first built.
            if (discoveredDeviceCollection is null)
            {
                throw new ArgumentNullException(nameof(discoveredDeviceCollection));
            }

            this.discoveredDeviceCollection = discoveredDeviceCollection;
            this.passwordService = passwordService;
        }

        /// <inheritdoc />
        public bool Compare(IDiscoveredDeviceModel discoveredDevice, string deviceId)
        {
            // This is an ordinal, case-sensitive match. A null deviceId gives false, but a device
            // with a null Uid throws.
            return discoveredDevice.Uid.Equals(deviceId);
        }

        /// <inheritdoc />
        public IDeviceConnectionInfo GetDeviceConnectionInfo(string deviceId)
        {
            IDiscoveredDeviceModel discoveredDeviceModel = GetDiscoveredDeviceById(deviceId);
            // An unknown id gives null rather than throwing, so callers of this overload must
            // handle a missing device.
            return discoveredDeviceModel is null ? null : GetDeviceConnectionInfo(discoveredDeviceModel);
        }

        /// <inheritdoc />
        public IDiscoveredDeviceModel GetDiscoveredDeviceById(string deviceId)
        {
            // What happens with an unknown or null id depends on the collection's indexer; the
            // methods below assume it returns null.
            return discoveredDeviceCollection[deviceId];
        }

        /// <inheritdoc />
        public Uri GetDeviceDescritpionUrl(string deviceId)
        {
            IDeviceConnectionInfo deviceConnectionInfo = GetDeviceConnectionInfo(deviceId);
            return deviceConnectionInfo?.DeviceDescriptionUrl;
        }

        /// <inheritdoc />
        public string GetEntityName(string deviceId)
        {
            IDiscoveredDeviceModel discoveredDeviceModel = GetDiscoveredDeviceById(deviceId);
            return discoveredDeviceModel?.EntityName;
        }

        /// <inheritdoc />
        public bool GetHasGds(string deviceId)
        {
            IDiscoveredDeviceModel discoveredDeviceModel = GetDiscoveredDeviceById(deviceId);
            // Comparing with true maps an unknown device to false instead of throwing.
            return discoveredDeviceModel?.HasGds == true;
        }

        /// <summary>
        /// Gets the connection information for the device with the specified discovered device entry.
        /// </summary>
        /// <param name="discoveredDeviceModel">The discovered device model of the device which connection information shall be returned.</param>
        /// <returns>Returns an instance with the device connection information.</returns>
        [NotNull]
        public IDeviceConnectionInfo GetDeviceConnectionInfo(IDiscoveredDeviceModel discoveredDeviceModel)
        {
            Log.Debug($"Creating IDeviceConnectionInfo from discovered device model: {discoveredDeviceModel}");
            // The password is looked up per device Uid on every call, so a changed password shows
            // up in the next connection info.
            System.Security.SecureString password = passwordService.GetPassword(discoveredDeviceModel.Uid);
            // Without a stored password the credentials stay null, which means the connection is
            // anonymous, not sent with an empty password.
            System.Net.ICredentials credentials = password is null
                ? null
                : new System.Net.NetworkCredential(passwordService.DefaultUserName, password);
            return new DeviceConnectionInfo(discoveredDeviceModel, credentials);
        }

        /// <summary>
        /// Gets the device connection information for the specified physical device model.
        /// </summary>
        /// <param name="model">The physical device model of the device for which the connection information shall be returned.</param>
        /// <returns>An instance, which implements the <see cref="IDeviceConnectionInfo" /> interface which contains the device connection information.</returns>
        [NotNull]
        public IDeviceConnectionInfo GetDeviceConnectionInfo(IPhysicalDeviceModel model)
        {
            // Despite the NotNull annotation, this returns null when the physical device's id is
            // no longer in the discovered collection.
            return GetDeviceConnectionInfo(model.DeviceId);
        }
    }
}
