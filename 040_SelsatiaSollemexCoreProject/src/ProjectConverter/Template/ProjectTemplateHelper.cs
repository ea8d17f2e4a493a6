/*
 * Walks a tree of locations and derives package ids for devices. CollectLocations lazily yields a
 * location before its nested locations, depth first, and CollectDevices and CollectFunctions
 * flatten the devices or functions of every location in that walk. BuildPackageId turns the device
 * version into four numeric parts and combines it with the device type and a fixed hardware
 * version of 10.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Models;

namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Template
{
    public static class ProjectTemplateHelper
    {
        public static IEnumerable<ILocation> CollectLocations(ILocation location)
        {
            // Yields in pre-order: the given location first, then each child's whole subtree in
            // turn.
            yield return location;

            foreach (var inner in location.Locations.SelectMany(CollectLocations))
            {
                yield return inner;
            }
        }

        public static IEnumerable<IDevice> CollectDevices(ILocation location)
        {
            return CollectLocations(location).SelectMany(current => current.Devices);
        }

        public static IEnumerable<IFunction> CollectFunctions(ILocation location)
        {
            return CollectLocations(location).SelectMany(current => current.Functions);
        }

        public static string BuildPackageId(IDevice device)
        {
            return BuildPackageId(device, out _);
        }

        public static string BuildPackageId(IDevice device, out string version)
        {
            // The version is computed first, so the out parameter is set even when no id can be
            // built.
            version = CreateValidVersionString(device);
            var type = device.Type;
            // Returns null when the type is blank or the device has no version.
            return type != null && !string.IsNullOrWhiteSpace(type) && version != null
                ? DevicePackageIdBuilder.Create(type, version, DefaultHardwareVersion.ToString(CultureInfo.InvariantCulture))
                : null;
        }

        private static string CreateValidVersionString(IDevice device)
        {
            return device.Version != null
                ? $"{device.Version.Major}.{device.Version.Minor}.{(device.Version.Build < 0 ? 0 : device.Version.Build)}.{(device.Version.MinorRevision < 0 ? 0 : device.Version.MinorRevision)}"
                : null;
        }

        /// <summary>
        /// Passed as "10", formatted with the invariant culture so the text does not depend on the
        /// current culture.
        /// </summary>
        private const int DefaultHardwareVersion = 10;
    }
}
