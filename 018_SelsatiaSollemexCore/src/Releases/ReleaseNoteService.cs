namespace Selsatia.Sollemex.Core.Releases
{
    using Contracts.Package;
    using Contracts.Releases;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Extensions;
    using Selsatia.Sollemex.Universal.Helper;
    using System;
    using System.Collections.Generic;

    /// <summary>A service that provides release note URL of devices, packages and OBVOBEX.</summary>
    public class ReleaseNoteService : IReleaseNoteService
    {
        /// <summary>The application settings.</summary>
        private readonly IApplicationSettings applicationSettings;

        /// <summary>The culture information helper.</summary>
        private readonly ICultureInfoHelper cultureInfoHelper;

        /// <summary>The property patch functions configuration for devices and packages.</summary>
        private static readonly IDictionary<string, Func<IPackageInformation, ICultureInfoHelper, string, string>> PackageUrlProperties = new Dictionary<string, Func<IPackageInformation, ICultureInfoHelper, string, string>>
        {
            { "typecode", (package, culture, fallback) => package.Type },
            { "version", (package, culture, fallback) => package.FirmwareVersion.ToThreeSegmentsVersionString() },
            { "languagecodeOBVOBEX", (package, culture, fallback) => culture.UiCulture.TwoLetterISOLanguageName },
            { "languagecodeSystem", (package, culture, fallback) => culture.SystemCulture.TwoLetterISOLanguageName }
        };

        /// <summary>The property patch functions configuration for assembly release notes.</summary>
        private static readonly IDictionary<string, Func<IPackageInformation, ICultureInfoHelper, string, string>> AssemblyUrlProperties = new Dictionary<string, Func<IPackageInformation, ICultureInfoHelper, string, string>>
        {
            { "version", (package, culture, fallback) => fallback },
            { "languagecode", (package, culture, fallback) => culture.UiCulture.TwoLetterISOLanguageName }
        };

        /// <summary>Initializes a new instance of the <see cref="ReleaseNoteService"/> class.</summary>
        /// <param name="applicationSettings">The application settings.</param>
        /// <param name="cultureInfoHelper">The culture information helper.</param>
        public ReleaseNoteService(IApplicationSettings applicationSettings, ICultureInfoHelper cultureInfoHelper)
        {
            this.applicationSettings = applicationSettings;
            this.cultureInfoHelper = cultureInfoHelper;
        }

        /// <inheritdoc />
        public string GetPackageReleaseNoteUrl(IPackageInformation package)
        {
            return this.PatchUrl(this.applicationSettings.DevicePackagesReleaseNotesUrl, PackageUrlProperties, package);
        }

        /// <inheritdoc />
        public string GetObvobexReleaseNoteUrl(string version)
        {
            return this.PatchUrl(this.applicationSettings.ObvobexReleaseNotesUrl, AssemblyUrlProperties, version: version);
        }

        /// <inheritdoc />
        public bool HasReleaseNote(IPackageInformation package) => package != null;

        /// <summary>Replaces all parameters in the given URL by the given properties/functions.</summary>
        /// <param name="url">The URL that should contain the parameters</param>
        /// <param name="propertyFuncs">The collection of available properties and callbacks.</param>
        /// <param name="package">The device package.</param>
        /// <param name="version">The OBVOBEX version for fallback or global OBVOBEX.</param>
        /// <returns>The patched URL that contains no more available parameters.</returns>
        private string PatchUrl(string url, IDictionary<string, Func<IPackageInformation, ICultureInfoHelper, string, string>> propertyFuncs, IPackageInformation package = null, string version = null)
        {
            // At least one source value must be given; each URL property function reads either the
            // package or the version.
            if (package == null && version == null)
            {
                throw new ArgumentException("One or more parameters are missing.");
            }

            // Only keys from the chosen dictionary are replaced; any other "{...}" placeholder
            // stays in the URL unchanged.
            foreach (string key in propertyFuncs.Keys)
            {
                string keyCode = "{" + key + "}";

                if (url.Contains(keyCode))
                {
                    // This check is always true, because key comes from the same dictionary, so
                    // the empty-string branch is never taken.
                    if (propertyFuncs.ContainsKey(key))
                    {
                        // Every substituted value is lowercased, for example a type code "ABC"
                        // becomes "abc"; a null value from a property function throws here.
                        url = url.Replace(keyCode, propertyFuncs[key](package, this.cultureInfoHelper, version).ToLower());
                    }
                    else
                    {
                        url = url.Replace(keyCode, string.Empty);
                    }
                }
            }

            return url;
        }
    }
}
