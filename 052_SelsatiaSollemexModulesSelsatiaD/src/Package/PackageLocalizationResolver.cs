/*
 * Serves package lookups from the localized package collection while accepting definition package
 * ids. Each lookup override first maps the incoming id to a localized package id, then delegates
 * to the resolver base with all other arguments unchanged. The mapping splits the id on '-' into a
 * device type and firmware version, and resolves them with the type-and-short-version GetDevice
 * overload. Successful mappings are kept in a concurrent dictionary shared by all callers. Ids
 * that cannot be parsed or matched are passed through as given. InitializeOriginAsync starts the
 * localized collection's initialization.
 */
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package
{
    public class PackageLocalizationResolver : PackageResolverBase, IPackageLocalizationResolver
    {
        /// <summary>
        /// Only successful mappings are cached, so unresolvable ids are parsed and looked up again
        /// on every call.
        /// </summary>
        private readonly IDictionary<string, string> packageIdCache = new ConcurrentDictionary<string, string>();

        public PackageLocalizationResolver(ILocalizedDevicePackageCollection packages) : base(packages)
        {
        }

        public Task InitializeOriginAsync()
        {
            return ((ILocalizedDevicePackageCollection)this.Packages).InitializeAsync();
        }

        /// <summary>
        /// Returns a device based on the device type and firmware version.
        /// </summary>
        /// <param name="deviceType">The device type (eg. "GIRGBLEDR612UP")</param>
        /// <param name="deviceVersionShort">The short firmware version (eg. "20.22")</param>
        public IPackageDeviceModel GetDevice(string deviceType, string deviceVersionShort)
            => this.Packages.GetDevicesByTypeCode(deviceType).GetDeviceByMajorAndMinorVersion(deviceVersionShort).GetLatestVersion();

        /// <summary>
        /// Every override from here on maps the id through GetMostValuablePackageId first, so
        /// callers may pass a definition id and still get the localized model.
        /// </summary>
        public override IPackageDeviceModel GetDevice(string packageId) => base.GetDevice(this.GetMostValuablePackageId(packageId));

        public override IPackageSubDeviceModel GetSubDevice(string packageId, SystemTypeEnum systemType) => base.GetSubDevice(this.GetMostValuablePackageId(packageId), systemType);

        public override IPackageChannelModel GetSubDeviceChannel(string packageId, string channelUrn, int objectId = -1) =>
            base.GetSubDeviceChannel(this.GetMostValuablePackageId(packageId), channelUrn, objectId);

        public override IPackageChannelModel GetSubDeviceChannel(string packageId, string channelUrn, string channelName, int objectId = -1) =>
            base.GetSubDeviceChannel(this.GetMostValuablePackageId(packageId), channelUrn, channelName, objectId);

        public override IPackageFunctionModel GetFunction(string packageId, string functionUrn) => base.GetFunction(this.GetMostValuablePackageId(packageId), functionUrn);

        public override IPackageChannelModel GetFunctionChannel(string packageId, string functionUrn, string channelIdOrUrn, int objectId = -1) =>
            base.GetFunctionChannel(this.GetMostValuablePackageId(packageId), functionUrn, channelIdOrUrn, objectId);

        public override IPackageChannelModel GetFunctionChannel(string packageId, string functionUrn, string channelIdOrUrn, string channelName, int objectId = -1) =>
            base.GetFunctionChannel(this.GetMostValuablePackageId(packageId), functionUrn, channelIdOrUrn, channelName, objectId);

        public override IPackageComponentModel GetComponent(string packageId, string componentUrn) => base.GetComponent(this.GetMostValuablePackageId(packageId), componentUrn);

        public override IPackageChannelModel GetComponentChannel(string packageId, string componentUrn, string channelUrn, int objectId = -1) =>
            base.GetComponentChannel(this.GetMostValuablePackageId(packageId), componentUrn, channelUrn, objectId);

        public override IPackageChannelModel GetComponentChannel(string packageId, string componentUrn, string channelUrn, string channelName, int objectId = -1) =>
            base.GetComponentChannel(this.GetMostValuablePackageId(packageId), componentUrn, channelUrn, channelName, objectId);

        public override IPackageSubComponentModel GetSubComponent(string packageId, string componentUrn, string subComponentUrn) =>
            base.GetSubComponent(this.GetMostValuablePackageId(packageId), componentUrn, subComponentUrn);

        public override IPackageChannelModel GetSubComponentChannel(string packageId, string componentUrn, string subComponentUrn, string channelUrn, int objectId = -1) =>
            base.GetSubComponentChannel(this.GetMostValuablePackageId(packageId), componentUrn, subComponentUrn, channelUrn, objectId);

        public override IPackageChannelModel GetSubComponentChannel(string packageId, string componentUrn, string subComponentUrn, string channelUrn, string channelName, int objectId = -1) =>
            base.GetSubComponentChannel(this.GetMostValuablePackageId(packageId), componentUrn, subComponentUrn, channelUrn, channelName, objectId);

        public override IPackageAlarmComponentModel GetAlarmComponent(string packageId, string alarmComponentUrn) => base.GetAlarmComponent(this.GetMostValuablePackageId(packageId), alarmComponentUrn);

        public override IPackageChannelModel GetAlarmComponentChannel(string packageId, string alarmComponentUrn, string channelUrn, int objectId = -1) =>
            base.GetAlarmComponentChannel(this.GetMostValuablePackageId(packageId), alarmComponentUrn, channelUrn, objectId);

        public override IPackageChannelModel GetAlarmComponentChannel(string packageId, string alarmComponentUrn, string channelUrn, string channelName, int objectId = -1) =>
            base.GetAlarmComponentChannel(this.GetMostValuablePackageId(packageId), alarmComponentUrn, channelUrn, channelName, objectId);

        /// <summary>
        /// A null id is returned as null without parsing or caching.
        /// </summary>
        private string GetMostValuablePackageId(string definitionPackageId)
        {
            if (definitionPackageId != null)
            {
                // Entries are only ever added in this class and never removed, so a key seen here
                // can still be read on the next line.
                if (this.packageIdCache.ContainsKey(definitionPackageId))
                {
                    return this.packageIdCache[definitionPackageId];
                }

                // For example, "GIRGBLEDR612UP-20.22.5" gives the device type "GIRGBLEDR612UP" and
                // a version built from "20.22.5".
                var packageIdContent = new IdentifierContent(definitionPackageId);
                // Both parts must be present; an id without a '-' skips the lookup and comes back
                // unchanged.
                if (!string.IsNullOrEmpty(packageIdContent.DeviceType) && !string.IsNullOrEmpty(packageIdContent.FirmwareVersion))
                {
                    // The lookup may find no device, which the null-conditional turns into a null
                    // id and a pass-through below.
                    var packageIdLocalized = this.GetDevice(packageIdContent.DeviceType, packageIdContent.FirmwareVersion)?.PackageId;
                    if (!string.IsNullOrEmpty(packageIdLocalized))
                    {
                        // Only non-empty results are stored, so a failed lookup is repeated on the
                        // next call with the same id.
                        this.packageIdCache[definitionPackageId] = packageIdLocalized;

                        return packageIdLocalized;
                    }
                }
            }

            // With no mapping, the base resolver is queried with the definition id itself.
            return definitionPackageId;
        }

        private class IdentifierContent
        {
            public IdentifierContent(string packageId)
            {
                // Only the first two segments are used; "ABC-2.1-x" reads type "ABC" and version
                // text "2.1".
                var parts = packageId.Split('-');
                // With fewer than two segments, both properties stay null, which the caller treats
                // as unparseable.
                if (parts.Length >= 2)
                {
                    this.DeviceType = parts[0];
                    this.FirmwareVersion = this.GetVersionFromString(parts[1]).ToShortString();
                }
            }

            public string DeviceType { get; }

            public string FirmwareVersion { get; }

            private Version GetVersionFromString(string versionText)
            {
                // Text that does not parse, such as "abc", yields null instead of throwing.
                return Version.TryParse(versionText, out var version) ? version : null;
            }
        }
    }
}
