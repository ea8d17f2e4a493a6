/*
 * Turns a releases XML document into downloadable package models, one for each usable
 * devicePackage entry under each device. Device-level values (type, display name, minimum hardware
 * index, default system type and firmware variations) are read once per device and copied into
 * each of its packages. A package's own systemType overrides the device default. Entries that fail
 * the id check or lack a download URL are skipped quietly, and entries whose version cannot be
 * parsed are logged and skipped. Localized names are chosen by the UI culture captured in the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;

using log4net;

using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Logging;

using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Parser
{
    public class DownloadablePackagesParser_V1 : IDownloadablePackagesParser
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(DownloadablePackagesParser_V1));
        /// <summary>
        /// Converts the systemType attribute text into SystemTypeEnum values. It is created once
        /// and shared by all instances.
        /// </summary>
        private static readonly TypeConverter SystemTypeConverter = TypeDescriptor.GetConverter(typeof(SystemTypeEnum));
        private static readonly Version ParserVersion = new Version(1, 0);

        /// <summary>
        /// The UI culture name fixed at construction. GetDisplayName compares it with each local's
        /// code attribute, so changing the UI culture later has no effect on an existing parser.
        /// </summary>
        private readonly string languageCode;

        private struct XmlAttribute
        {
            public const string Version = "version";
            public const string Type = "type";
            public const string MinimumHardwareIndex = "minimumHardwareIndex";
            public const string Name = "name";
            public const string SystemType = "systemType";
            public const string Code = "code";
            public const string Hardware = "hardware";
            public const string Size = "size";
            public const string ObvobexMinVersion = "obvobexMinVersion";
            public const string DownloadUrl = "downloadUrl";
            public const string MinimumVersion = "minVersion";
            public const string SyriTro = "syriTro";
            public const string SyriTroOnly = "syriTroOnly";
        }

        private struct XmlElement
        {
            public const string Releases = "releases";
            public const string Devices = "devices";
            public const string Device = "device";
            public const string Locals = "locals";
            public const string Local = "local";
            public const string DevicePackages = "devicePackages";
            public const string DevicePackage = "devicePackage";
            public const string Variations = "variations";
            public const string Variation = "variation";
        }


        public DownloadablePackagesParser_V1(ICultureInfoHelper cultureInfoHelper)
        {
            languageCode = cultureInfoHelper.UiCulture.CompareInfo.Name;
        }


        public Version Version => ParserVersion;

        /// <summary>
        /// Accepts only documents whose root is releases and which have a devices child. Other
        /// document layouts are left to other parsers.
        /// </summary>
        public bool CanParse(XDocument document)
        {
            return document.XPathSelectElement("./releases/devices") != null;
        }

        public IEnumerable<IDownloadablePackage> Parse(XDocument document)
        {
            var packages = new List<IDownloadablePackage>();
            // A null document or a missing devices element gives an empty enumeration, so Parse
            // returns an empty list instead of throwing.
            var devices = document?.XPathSelectElement("./releases/devices")?.Elements("device") ?? Array.Empty<XElement>();

            foreach (var device in devices)
            {
                GetDevicePackages(device).ForEach(packages.Add);
            }

            return packages;
        }

        private IEnumerable<IDownloadablePackage> GetDevicePackages(XElement device)
        {
            var packages = new List<IDownloadablePackage>();
            var type = device?.Attribute(XmlAttribute.Type)?.Value;
            // The localized name wins. The plain name attribute is used only when no local matches
            // the UI culture.
            var name = GetDisplayName(device) ?? device?.Attribute(XmlAttribute.Name)?.Value;
            // Defaults to 1 when the attribute is absent or is not an integer, for example "x"
            // gives 1.
            var minimumHardwareIndex = int.TryParse(device?.Attribute(XmlAttribute.MinimumHardwareIndex)?.Value ?? string.Empty, out var minimumHardwareIndexValue) ? minimumHardwareIndexValue : 1;
            var defaultSystemType = GetSystemType(device) ?? SystemTypeEnum.Unknown;
            var variations = GetVariations(device);

            var devicePackages = device?.Element(XmlElement.DevicePackages)?.Elements(XmlElement.DevicePackage) ?? Array.Empty<XElement>();

            foreach (var devicePackage in devicePackages)
            {
                var version = devicePackage?.Attribute(XmlAttribute.Version)?.Value;
                var hardware = devicePackage?.Attribute(XmlAttribute.Hardware)?.Value;
                var downloadUrl = devicePackage?.Attribute(XmlAttribute.DownloadUrl)?.Value;
                var size = GetPackageSize(devicePackage);

                // obvobexMinVersion stays null when absent or not a valid version string.
                var obvobexMinVersion = Version.TryParse(devicePackage?.Attribute(XmlAttribute.ObvobexMinVersion)?.Value ?? string.Empty, out var result) ? result : (Version)null;

                var systemType = GetSystemType(devicePackage) ?? defaultSystemType;
                // Entries that the id builder rejects are dropped without a log entry, as are
                // entries with no download URL on the next line.
                if (!DevicePackageIdBuilder.CanCreate(type, version, hardware)) continue;
                if (string.IsNullOrWhiteSpace(downloadUrl)) continue;

                try
                {
                    // The Version constructor throws on null, empty or single-part text such as
                    // "3". The catch below logs the entry and moves on, so one bad entry does not
                    // stop the rest.
                    var firmwareVersion = new Version(version ?? string.Empty);
                    var variation = GetVariationName(variations, firmwareVersion.Major);

                    // Attributes that are absent or are not "true"/"false" (case-insensitive)
                    // leave the flag false.
                    bool.TryParse(devicePackage?.Attribute(XmlAttribute.SyriTro)?.Value, out var supportsSyriTro);
                    bool.TryParse(devicePackage?.Attribute(XmlAttribute.SyriTroOnly)?.Value, out var syriTroOnly);

                    // The PackageId is built from the reformatted version, not the raw attribute
                    // text. For example, "01.2" becomes "1.2".
                    packages.Add(new DownloadablePackage { Type = type, Name = name, HardwareIndex = minimumHardwareIndex, SystemType = systemType, Variation = variation, FirmwareVersion = firmwareVersion, Size = size, ObvobexConfigurationMinVersion = obvobexMinVersion, DownloadUrl = downloadUrl, FirmwareVersionShort = firmwareVersion.ToShortString(), PackageId = DevicePackageIdBuilder.Create(type, firmwareVersion.ToString(), hardware), SyriTro = supportsSyriTro, SyriTroOnly = syriTroOnly });
                }
                catch (Exception e)
                {
                    Log.Error($"The entry {devicePackage} is not valid [{e}].");
                }
            }

            return packages;
        }

        /// <summary>
        /// Maps each variation's integer minVersion to its name and returns the map sorted from the
        /// highest threshold to the lowest. Entries whose minVersion is not an integer are ignored,
        /// and for duplicate thresholds the first entry is kept.
        /// </summary>
        private IDictionary<int, string> GetVariations(XElement device)
        {
            var variations = new Dictionary<int, string>();

            var variationItems = device?.Element(XmlElement.Variations)?.Elements(XmlElement.Variation).ToArray() ?? Array.Empty<XElement>();

            foreach (var variation in variationItems)
            {
                if (!int.TryParse(variation?.Attribute(XmlAttribute.MinimumVersion)?.Value ?? string.Empty, out var minimumVersion)) continue;

                var name = GetDisplayName(variation) ?? variation?.Attribute(XmlAttribute.Name)?.Value;
                if (!variations.ContainsKey(minimumVersion))
                {
                    variations.Add(minimumVersion, name);
                }
            }

            return variations.OrderByDescending(kvp => kvp.Key).ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
        }

        /// <summary>
        /// Returns the first variation, in descending key order, whose threshold is at most the
        /// firmware major version. With thresholds {3:"B", 1:"A"}, major 4 gives "B", major 2 gives
        /// "A" and major 0 gives null.
        /// </summary>
        private string GetVariationName(IDictionary<int, string> variations, int version)
        {
            foreach (var key in variations.Keys)
            {
                if (version >= key)
                {
                    return variations[key];
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the local whose code matches the UI culture name exactly and is case-sensitive,
        /// then returns its name attribute. It returns null when no local matches or when the
        /// culture name is empty.
        /// </summary>
        private string GetDisplayName(XElement localsHost)
        {
            var locals = localsHost?.Element(XmlElement.Locals)?.Elements(XmlElement.Local) ?? Array.Empty<XElement>();

            if (!string.IsNullOrEmpty(languageCode))
            {
                return locals.FirstOrDefault(local => languageCode.Equals(local.Attribute(XmlAttribute.Code)?.Value))?.Attribute(XmlAttribute.Name)?.Value;
            }

            return null;
        }


        /// <summary>
        /// Returns null when the attribute is missing so callers can fall back to a default. A
        /// converted value that is not a SystemTypeEnum becomes Unknown.
        /// </summary>
        private SystemTypeEnum? GetSystemType(XElement element)
        {
            var type = element.Attribute(XmlAttribute.SystemType);
            if (type != null)
            {
                var convertedValue = SystemTypeConverter.ConvertFrom(type.Value);
                return convertedValue is SystemTypeEnum ? (SystemTypeEnum)convertedValue : SystemTypeEnum.Unknown;
            }

            return null;
        }

        private double GetPackageSize(XElement devicePackage)
        {
            // The size must be a plain invariant decimal. "12.5" parses to 12.5, but "1,024", "-3"
            // and text with spaces fall back to 0.
            if (double.TryParse(devicePackage?.Attribute(XmlAttribute.Size)?.Value ?? string.Empty, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out var size))
            {
                return size;
            }

            return 0D;
        }
    }
}
