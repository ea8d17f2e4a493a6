/*
 * Decides whether a device package can use the configuration feature and produces a reason text
 * when it cannot. A package that declares ObvobexConfigurationMinVersion is checked against the
 * installed component version. One without it must match a built-in allow-list by type and
 * major/minor firmware version. A built-in deny-list of type and version pairs hides packages from
 * display regardless of the other checks. The IDeviceInfo overloads look up the package by
 * PackageId and delegate to the package overloads.
 */
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Extensions;
using StringResources = Selsatia.Sollemex.Resources.Resources;

namespace Selsatia.Sollemex.Core.Device
{
    public class ObvobexConfigurationValidator : IObvobexConfigurationValidator
    {
        private readonly IComponentVersions componentVersions;
        private readonly IFoundDevicePackageCollection foundDevicePackagesCollection;

        /// <summary>
        /// Pairs a device type string with a firmware version. The deny-list and allow-list are
        /// built from it.
        /// </summary>
        internal class KnownDeviceTypeVersion
        {
            internal KnownDeviceTypeVersion(string type, System.Version version)
            {
                Type = type;
                Version = version;
            }

            internal string Type { get; }

            internal System.Version Version { get; }
        }

        /// <summary>
        /// Matching against this list uses only the Major and Minor parts of the version.
        /// </summary>
        private static readonly KnownDeviceTypeVersion[] NotAllowedDevices = 
        {
            new KnownDeviceTypeVersion("GISDAIKX01", new System.Version(3, 1)), // Tableau Aktor nM 1f, 3f, 8f  V3.1   (mit OBVOBEX-Bug)
            new KnownDeviceTypeVersion("GISDAIKX01", new System.Version(4, 0)), // Tableau Aktor nM 1f, 3f, 8f  V4.0   (mit OBVOBEX-Bug)
            new KnownDeviceTypeVersion("GIG1LXKXIP", new System.Version(100, 0)), // IP-Router Smart Edition 230 V/AC / 24 V/DC V1.00 (mit OBVOBEX-Bug)
            new KnownDeviceTypeVersion("GIG1LXKXIP", new System.Version(101, 0)), // IP-Router Smart Edition 230 V/AC / 24 V/DC V1.01 (mit OBVOBEX-Bug)
            new KnownDeviceTypeVersion("GIG1LXKXIP", new System.Version(102, 0)), // IP-Router Smart Edition 230 V/AC / 24 V/DC V1.02 (mit OBVOBEX-Bug)
        };
        /// <summary>
        /// Consulted only for packages without ObvobexConfigurationMinVersion, matching type, Major
        /// and Minor.
        /// </summary>
        private static readonly KnownDeviceTypeVersion[] AllowedDevices =
        {
            new KnownDeviceTypeVersion("GIGSRVKX02", new System.Version(1, 0)), 
            new KnownDeviceTypeVersion("GIGSRVKX02", new System.Version(1, 1)),
            new KnownDeviceTypeVersion("GILOMOKX01", new System.Version(1, 0)),
            new KnownDeviceTypeVersion("GILOMOKX01", new System.Version(1, 2)),
            new KnownDeviceTypeVersion("GILOMOKX01", new System.Version(1, 3)),
            new KnownDeviceTypeVersion("GILOMOKX01", new System.Version(2, 0)),
            new KnownDeviceTypeVersion("GILOMOKX01", new System.Version(2, 1))
        };


        public ObvobexConfigurationValidator(IComponentVersions componentVersions, IFoundDevicePackageCollection foundDevicePackagesCollection)
        {
            this.componentVersions = componentVersions;
            this.foundDevicePackagesCollection = foundDevicePackagesCollection;
        }

        public bool Validate(IPackageInformation device)
        {
            // A declared minimum version wins over the allow-list. For example, a minimum of 2.0
            // against an installed 2.1 passes. A null package falls into CheckForDeviceDefaults,
            // which cannot match null and so returns false.
            return device?.ObvobexConfigurationMinVersion == null ? CheckForDeviceDefaults(device) : device.ObvobexConfigurationMinVersion <= this.componentVersions.Obvobex;
        }

        public bool Validate(IDeviceInfo device)
        {
            return Validate(foundDevicePackagesCollection[device.PackageId]);
        }

        public bool ShouldShow(IPackageInformation packageDeviceModel)
        {
            // Requires that the package is not denied, and that it either declares a minimum
            // version or is on the allow-list. The version comparison itself is left to Validate.
            return CheckForDeviceType(packageDeviceModel) && (packageDeviceModel?.ObvobexConfigurationMinVersion != null || CheckForDeviceDefaults(packageDeviceModel));
        }

        public bool ShouldShow(IDeviceInfo deviceInfo)
        {
            return ShouldShow(foundDevicePackagesCollection[deviceInfo.PackageId]);
        }

        public bool ShouldShowValid(IPackageInformation package)
        {
            // Order matters: ShouldShow returns false for a null package before SystemType is
            // read.
            return ShouldShow(package) && Validate(package) && !SystemTypeEnum.Undefined.Equals(package.SystemType);
        }

        public string GetIncompatibilityReason(IPackageInformation package)
        {
            // An undefined system type is reported first, ahead of all other reasons.
            if (package != null && package.SystemType.Equals(SystemTypeEnum.Undefined))
            {
                return StringResources.IncompatibleFirmware;
            }

            // Denied packages, and undeclared packages missing from the allow-list, share the
            // firmware message with the undefined case above.
            if (!CheckForDeviceType(package) || (package?.ObvobexConfigurationMinVersion == null && !CheckForDeviceDefaults(package)))
            {
                return StringResources.IncompatibleFirmware;
            }

            // The {version} placeholder in the resource text is replaced with the short form of
            // the required version.
            if (package?.ObvobexConfigurationMinVersion != null && package.ObvobexConfigurationMinVersion > this.componentVersions.Obvobex)
            {
                return StringResources.FirmwareUpdateUnavailableNewerObvobexVersion.Replace("{version}",
                    package.ObvobexConfigurationMinVersion.ToShortString());
            }

            // Reached when no earlier rule explains the rejection, including a package that would
            // in fact pass Validate.
            return StringResources.IncompatibleHardware;
        }

        private bool CheckForDeviceType(IPackageInformation packageDeviceModel)
        {
            // Returns true only when no deny-list entry matches the package by either rule.
            return !NotAllowedDevices.Any(notAllowedDevice => 
                PackageIsNotAllowedNoMatterTheVersion(notAllowedDevice, packageDeviceModel)
                ||
                SpecificVersionOfPackageIsNotAllowed(notAllowedDevice, packageDeviceModel));
        }

        private bool PackageIsNotAllowedNoMatterTheVersion(KnownDeviceTypeVersion notAllowedDevice, IPackageInformation packageDeviceModel)
        {
            // Matches a deny-list entry that carries no version, which blocks every firmware
            // version of that type. A null package never matches.
            return notAllowedDevice.Type.Equals(packageDeviceModel?.Type) && notAllowedDevice.Version == null;
        }

        private bool SpecificVersionOfPackageIsNotAllowed(KnownDeviceTypeVersion notAllowedDevice, IPackageInformation packageDeviceModel)
        {
            if (notAllowedDevice.Type.Equals(packageDeviceModel?.Type))
            {
                // Compares only Major and Minor, so a denied 3.1 also blocks firmware 3.1.5.
                return notAllowedDevice.Version.Major.Equals(packageDeviceModel?.FirmwareVersion.Major)
                       && notAllowedDevice.Version.Minor.Equals(packageDeviceModel?.FirmwareVersion.Minor);
            }

            return false;
        }

        private bool CheckForDeviceDefaults(IPackageInformation device)
        {
            // A null package yields false because Type.Equals(null) is false.
            return AllowedDevices.Any(allowedDevice => 
                allowedDevice.Type.Equals(device?.Type) 
                && allowedDevice.Version.Major.Equals(device?.FirmwareVersion.Major)
                && allowedDevice.Version.Minor.Equals(device?.FirmwareVersion.Minor));
        }
    }
}
