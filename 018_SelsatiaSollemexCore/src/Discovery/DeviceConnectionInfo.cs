/*
 * Wraps one discovered device model and works out, once when the object is built, the device's
 * address and the service URIs used to reach it. The constructor stores the model and the
 * credentials, then SetUrls copies the address, presentation and diagnostic strings. SetUrls
 * builds each URI only when its model string is non-empty, so any URI without a source string
 * stays null. GetFirmwareUpdateUri reads the model again on every call: it uses the model's
 * firmware update URL if there is one, and otherwise builds an https address from IpAddress and
 * the caller's port. ToString lists the derived values for logging.
 */
using System;
using System.Net;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.GdsApi;
using Selsatia.Sollemex.Universal.Model;
using JetBrains.Annotations;
using ICredentials = System.Net.ICredentials;

namespace Selsatia.Sollemex.Core.Discovery
{
    /// <summary>
    /// Provides device connection information.
    /// </summary>
    public class DeviceConnectionInfo : IDeviceConnectionInfo
    {
        /// <summary>
        /// The discovered device model which contains the required information.
        /// </summary>
        private readonly IDiscoveredDeviceModel discoveredDeviceModel;

        /// <summary>
        /// Creates a new instance of the <see cref="DeviceConnectionInfo"/> class.
        /// </summary>
        /// <param name="discoveredDeviceModel">The discovered device model that contains the required information.</param>
        /// <param name="credentials">The device credentials.</param>
        public DeviceConnectionInfo([NotNull] IDiscoveredDeviceModel discoveredDeviceModel, ICredentials credentials)
        {
            this.discoveredDeviceModel = discoveredDeviceModel;
            Credentials = credentials;
            // SetUrls reads the discoveredDeviceModel field, so it has to run after the assignment
            // above. Its properties have private setters, so they stay fixed after construction.
            SetUrls();
        }

        /// <inheritdoc/>
        public Uri ConfigurationServiceUrl { get; private set; }

        /// <inheritdoc/>
        public IGdsApiUri GdsApiUrl { get; private set; }

        /// <inheritdoc/>
        public Uri DeviceDescriptionUrl { get; private set; }

        /// <inheritdoc/>
        public Uri ConfigurationOperationUrl { get; private set; }

        /// <inheritdoc/>
        public IPAddress IpAddress { get; private set; }

        /// <inheritdoc/>
        public ICredentials Credentials { get; }

        /// <inheritdoc/>
        public Uri ProjectSaveUri { get; private set; }

        /// <inheritdoc/>
        public Uri DeviceDefinitionsUri { get; private set; }

        /// <inheritdoc/>
        public string DiscoveryPresentationUri { get; private set; }

        /// <inheritdoc/>
        public string DiagnosticUri { get; private set; }

        /// <inheritdoc/>
        public Uri GetFirmwareUpdateUri(string xmlRpcUrl, int xmlRpcPort)
        {
            // IPEndPoint throws when IpAddress is null or xmlRpcPort is outside 0 to 65535. It is
            // built before the branch below, so those limits hold even when the model's own URL is
            // returned.
            IPEndPoint endpoint = new IPEndPoint(IpAddress, xmlRpcPort);
            if (!string.IsNullOrEmpty(discoveredDeviceModel.FirmwareUpdateUrl))
            {
                return new RestUri(discoveredDeviceModel.FirmwareUpdateUrl, UriKind.Absolute).Append(xmlRpcUrl);
            }

            return new RestUri($"https://{endpoint.Address}:{endpoint.Port}", UriKind.Absolute).Append(xmlRpcUrl);
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            var builder = new System.Text.StringBuilder();
            // object.ToString puts the type name on the first line, ahead of the property values.
            builder.AppendLine(base.ToString());
            builder.AppendLine($"ConfigurationServiceUrl: {ConfigurationServiceUrl}");
            builder.AppendLine($"GdsApiUrl: {GdsApiUrl}");
            builder.AppendLine($"DeviceDescriptionUrl: {DeviceDescriptionUrl}");
            builder.AppendLine($"ConfigurationOperationUrl: {ConfigurationOperationUrl}");
            builder.AppendLine($"IpAddress: {IpAddress}");
            builder.AppendLine($"ProjectSaveUri: {ProjectSaveUri}");
            builder.AppendLine($"DeviceDefinitionsUri: {DeviceDefinitionsUri}");
            builder.AppendLine($"DiscoveryPresentationUri: {DiscoveryPresentationUri}");
            builder.AppendLine($"DiagnosticUri: {DiagnosticUri}");
            return builder.ToString();
        }

        /// <summary>
        /// Sets the urls which are needed for the communication with the device.
        /// </summary>
        private void SetUrls()
        {
            IpAddress = discoveredDeviceModel.Address;
            DiscoveryPresentationUri = discoveredDeviceModel.PresentationUrl;
            DiagnosticUri = discoveredDeviceModel.DiagnosticUrl;
            // A relative or absolute string is accepted here. A null or empty one leaves
            // DeviceDescriptionUrl null.
            if (!string.IsNullOrEmpty(discoveredDeviceModel.DeviceDescriptionUrl))
            {
                DeviceDescriptionUrl = new Uri(discoveredDeviceModel.DeviceDescriptionUrl, UriKind.RelativeOrAbsolute);
            }

            if (!string.IsNullOrEmpty(discoveredDeviceModel.ServiceUrl))
            {
                // The three URIs below all come from this one base: base/configuration/operations,
                // base/projectsafe and base/configuration. All three stay null when ServiceUrl is
                // null or empty.
                RestUri restUrlCore = new RestUri(discoveredDeviceModel.ServiceUrl, UriKind.RelativeOrAbsolute);
                ConfigurationOperationUrl = restUrlCore.Append("configuration").Append("operations");
                ProjectSaveUri = restUrlCore.Append("projectsafe");
                ConfigurationServiceUrl = restUrlCore.Append("configuration");
            }

            if (!string.IsNullOrEmpty(discoveredDeviceModel.DeviceDefinitionUrl))
            {
                // The one-argument Uri constructor needs an absolute string and throws
                // UriFormatException for a relative one.
                DeviceDefinitionsUri = new Uri(discoveredDeviceModel.DeviceDefinitionUrl);
            }

            // Unlike the URIs above, this one is created without an emptiness check on the model
            // value.
            GdsApiUrl = new GdsApiUri(discoveredDeviceModel.GdsApiUrl);
        }
    }
}
