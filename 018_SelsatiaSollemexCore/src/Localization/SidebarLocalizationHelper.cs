namespace Selsatia.Sollemex.Core.Localization
{
    using System.Collections.Generic;
    using System.Linq;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Components;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Localization;
    using Selsatia.Sollemex.Resources;

    /// <summary>
    /// Helper class for dealing with sidebar and certificate/key - related stuff for sharp device and components.
    /// </summary>
    public class SidebarLocalizationHelper : ISidebarLocalizationHelper
    {
        /// <summary>
        /// Device types in this list use an initial device password instead of a device key. All
        /// three methods below check against it, so adding a type changes the title, label and help
        /// chapter together.
        /// </summary>
        private static readonly IEnumerable<string> InitialDevicePasswordDeviceIds = new[] { "GIG1LXKXIP" };

        /// <summary>
        /// Provides the ScanApp tile stripe text according to given device or component.
        /// </summary>
        /// <param name="deviceOrComponent">The device or component.</param>
        /// <returns>The ScanApp tile stripe text.</returns>
        public string GetScanAppTitle(IServiceObject deviceOrComponent)
        {
            // The device check comes first, so a listed physical device gets the password title
            // even if it also counts as a component.
            if (deviceOrComponent is IPhysicalDeviceModel device
                && InitialDevicePasswordDeviceIds.Contains(device.Type))
            {
                return Resources.ScanAppTitle_InitialDevicePassword;
            }

            // Components that are not listed get the certificate title; every other object,
            // including null, gets the device key title.
            return deviceOrComponent is IComponentModelBase
                ? Resources.ScanAppTitle_KnxDeviceCertificate
                : Resources.ScanAppTitle_SelsatiaDeviceKey;
        }

        /// <summary>
        /// Provides the device credentials label text according to the given device type.
        /// </summary>
        /// <param name="deviceType">The device type.</param>
        /// <returns>The adjusted device credentials label text.</returns>
        public string GetDeviceCredentialsLabelText(string deviceType)
        {
            // The match is exact and case sensitive, and a null type falls through to the device
            // key label.
            return InitialDevicePasswordDeviceIds.Contains(deviceType)
                ? Resources.CertificateLabel_InitialDevicePassword
                : Resources.CertificateLabel_SelsatiaDeviceKey;
        }

        /// <summary>
        /// Provides the reference to the correct help chapter for the CredentialsLabel hyperlink.
        /// </summary>
        /// <param name="deviceType">Device type to identify which documentation name should be referenced.</param>
        /// <returns>String name of the link.</returns>
        public string GetHelpChapter(string deviceType)
        {
            // Help chapter names come from the untranslated resources, since they are link targets
            // rather than display text.
            return InitialDevicePasswordDeviceIds.Contains(deviceType)
                ? Selsatia.Sollemex.NotTranslatedResources.Resources.DeviceCredentialsLabelHyperlink_InitialDevicePassword
                : Selsatia.Sollemex.NotTranslatedResources.Resources.DeviceCredentialsLabelHyperlink;
        }
    }
}
