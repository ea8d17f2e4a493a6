namespace Selsatia.Sollemex
{
    using System;

    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.DependencyInjection;
    using Selsatia.Sollemex.Universal.FeatureToggles;

    /// <summary>
    ///     Represents access to the settings of the application.
    /// </summary>
    [Module]
    public class ApplicationSettings : IApplicationSettings
    {
        /// <inheritdoc />
        public string DevicePackagesReleaseNotesUrl => Properties.Settings.Default.DevicePackagesReleaseNotesUrl;

        /// <inheritdoc />
        public string ObvobexReleaseNotesUrl => Properties.Settings.Default.OBVOBEXReleaseNotesUrl;

        /// <inheritdoc />
        public Uri ReleaseInformationUri => new Uri(Properties.Settings.Default.ReleaseInformationUrl);
    }
}
