/*
 * Wraps a sequence of package entries and narrows it by hardware index, type code, system type,
 * firmware version or any predicate. Each filter returns a new query over the filtered sequence,
 * so calls can be chained. The filters use LINQ Where over this object, so nothing is evaluated
 * until the final query is enumerated or a latest-version method runs. Every enumeration re-reads
 * the original source.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Universal.Extensions;
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DevicePackage.Models
{
    using System;

    public class DevicePackageCollectionQuery<T> : IDevicePackageCollectionQuery<T>
        where T : class, IPackageInformation
    {
        private readonly IEnumerable<T> packageModels;

        internal DevicePackageCollectionQuery(IEnumerable<T> devicePackageModels = null)
        {
            // A null source becomes an empty sequence, so filters and enumeration also work on an
            // instance built without arguments.
            this.packageModels = devicePackageModels ?? Enumerable.Empty<T>();
        }

        public IDevicePackageCollectionQuery<T> GetDevicesByIndex(int hardwareIndex)
        {
            return new DevicePackageCollectionQuery<T>(this.Where(package => package.HardwareIndex == hardwareIndex));
        }

        public IDevicePackageCollectionQuery<T> GetDevicesByTypeCode(string deviceTypeCode)
        {
            return new DevicePackageCollectionQuery<T>(this.Where(package => package.Type == deviceTypeCode));
        }

        public IDevicePackageCollectionQuery<T> GetDevicesBySystemType(SystemTypeEnum systemType)
        {
            // Entries that do not implement IPackageDeviceModel are excluded, since only that
            // interface carries SystemType.
            return
                new DevicePackageCollectionQuery<T>(this
                    .Where(package => package is IPackageDeviceModel && systemType.Equals(((IPackageDeviceModel)package).SystemType)));
        }

        public IDevicePackageCollectionQuery<T> GetDeviceByMajorAndMinorVersion(string requestedVersionString)
        {
            // The requested string is converted once, outside the filter. Each entry's
            // FirmwareVersion is reduced through the same ToShortString form, and two versions
            // match when those short strings are equal.
            var requestedShortVersion = requestedVersionString.ToVersion().ToShortString();
            return new DevicePackageCollectionQuery<T>(
                this.Where(dci => requestedShortVersion.Equals(dci.FirmwareVersion.ToShortString()))
            );
        }

        public IDevicePackageCollectionQuery<T> GetDevicesByFilter(Predicate<T> filter)
        {
            return new DevicePackageCollectionQuery<T>(this.Where(package => filter(package)));
        }

        public T GetLatestVersion()
        {
            return this.SingleOrDefaultMax(cim => cim.FirmwareVersion);
        }

        /// <summary>
        /// Gets the latest version with the highest HW index
        /// </summary>
        /// <returns></returns>
        public T GetLatestVersionWithHardwareIndex()
        {
            // Max throws InvalidOperationException on an empty collection. Otherwise, for entries
            // with indexes 1, 3 and 3, only the two index-3 entries go on to GetLatestVersion.
            var maxHardwareIndex = packageModels.Max(package => package.HardwareIndex);
            return this.GetDevicesByIndex(maxHardwareIndex).GetLatestVersion();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return packageModels.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
