/*
 * Exposes the release-note URL templates, the release information URI, SdaTimeout and the proxy
 * flag by reading Properties.Settings.Default on every access, with no caching.
 */
namespace Selsatia.Sollemex.Fundament
{
    using System;
    using Universal;

    public class ApplicationSettings : IApplicationSettings
    {
        public string DevicePackagesReleaseNotesUrl => Properties.Settings.Default.DevicePackagesReleaseNotesUrl;
        public string ObvobexReleaseNotesUrl => Properties.Settings.Default.OBVOBEXReleaseNotesUrl;

        /// <summary>
        /// A new Uri is built on each read, and the constructor throws if the stored text is not a
        /// valid absolute URI.
        /// </summary>
        public Uri ReleaseInformationUri => new Uri(Properties.Settings.Default.ReleaseInformationUrl);

        public uint SdaTimeout => Properties.Settings.Default.SdaTimeout;

        public bool IgnoreProxyForDeviceCommunication => Properties.Settings.Default.IgnoreProxyForDeviceCommunication;
    }
}
