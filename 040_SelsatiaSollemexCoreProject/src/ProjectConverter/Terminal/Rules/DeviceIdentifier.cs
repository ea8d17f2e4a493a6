/*
 * Identifies a device package by type and minimum version, with value equality so it can serve as
 * a key of the DeviceMapping dictionary.
 */
using System;

namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Rules
{
    public class DeviceIdentifier : IDeviceIdentifier
    {
        public string PackageType { get; internal set; }
        public Version MinVersion { get; internal set; }

        public override bool Equals(object obj)
        {
            return base.Equals(obj) ||
                PackageType.Equals((obj as IDeviceIdentifier)?.PackageType) &&
                MinVersion.Equals((obj as IDeviceIdentifier)?.MinVersion);

        }

        /// <summary>
        /// Hashes by PackageType alone when it is set, so identifiers that differ only in
        /// MinVersion share a bucket and Equals tells them apart.
        /// </summary>
        public override int GetHashCode()
        {
            return PackageType?.GetHashCode() ?? MinVersion?.GetHashCode() ?? 0;
        }
    }
}
