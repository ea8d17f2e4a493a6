/*
 * Picks the package with the highest or lowest firmware version from an array. The extreme version
 * is found first, and then the first package in the array with that version is returned. An empty
 * array yields null.
 */
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Ui.Firmware
{
    public class FirmwareHelper
    {
        public static TPackage GetLatestPackage<TPackage>(TPackage[] packages) where TPackage : class, IPackageData
        {
            if (packages.Any())
            {
                var versions = packages.Select(package => package.FirmwareVersion);
                var maxVersion = versions.Max();

                // When several packages share the top version, the earliest one in the array wins.
                return packages.FirstOrDefault(package => package.FirmwareVersion.Equals(maxVersion));
            }

            return null;
        }

        public static TPackage GetOldestPackage<TPackage>(TPackage[] packages) where TPackage : class, IPackageData
        {
            if (packages.Any())
            {
                var versions = packages.Select(package => package.FirmwareVersion);
                var minVersion = versions.Min();

                return packages.FirstOrDefault(package => package.FirmwareVersion.Equals(minVersion));
            }

            return null;
        }
    }
}
