/*
 * Picks the JSON parser for a device package's components-state responses and for its
 * current-component responses. Both public methods read the package's GDS device channel
 * components-state version through the base class. They then pick the one registered parser whose
 * CanParse accepts that version. When the version is unknown, or no parser accepts it, an error is
 * logged and the matching injected fallback parser is returned instead of null.
 */
namespace Selsatia.Sollemex.Core.Commissioning.Models.GdsResponseHandling
{
    using System.Collections.Generic;
    using System.Linq;
    using log4net;
    using Selsatia.Sollemex.Core.Commissioning.Interfaces;
    using Selsatia.Sollemex.Core.Contracts.DevicePackage;
    using Selsatia.Sollemex.Universal.Logging;

    internal class GdsComponentsStateResponseParserProvider : GdsConfigureChannelProviderBase,
        IGdsComponentsStateResponseParserProvider
    {
        /// <summary>
        /// Returned when the version cannot be read or when no components-state parser accepts it.
        /// </summary>
        private readonly IGdsComponentsStateResponseParser defaultEmptyComponentsStateParser;

        private readonly IEnumerable<IGdsComponentsStateResponseParser> gdsComponentsStateResponseParsers;

        private readonly IGdsCurrentComponentFallBackParser defaultEmptyCurrentComponentsParser;

        /// <summary>
        /// Candidates checked against the version; at most one may accept a given version.
        /// </summary>
        private readonly IEnumerable<IGdsCurrentComponentResponseParser> gdsCurrentComponentResponseParsers;

        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(GdsComponentsStateResponseParserProvider));

        /// <summary>
        /// The package collection goes to the base class, which uses it only to read the
        /// components-state version.
        /// </summary>
        public GdsComponentsStateResponseParserProvider(
            IGdsComponentsStateResponseParserFallbackParser defaultComponentsStateParser,
            IGdsCurrentComponentFallBackParser defaultCurrentComponentParser,
            IEnumerable<IGdsComponentsStateResponseParser> componentStateParsers,
            IEnumerable<IGdsCurrentComponentResponseParser> currentComponentParsers,
            IProjectDevicePackageCollection devicePackageInformationCollection) :
            base(devicePackageInformationCollection)
        {
            this.gdsComponentsStateResponseParsers = componentStateParsers;
            this.defaultEmptyComponentsStateParser = defaultComponentsStateParser;
            this.gdsCurrentComponentResponseParsers = currentComponentParsers;
            this.defaultEmptyCurrentComponentsParser = defaultCurrentComponentParser;
        }

        /// <summary>
        /// A null version covers both a package that is not found and a package with no version
        /// set.
        /// </summary>
        public IGdsComponentsStateResponseParser GetComponentsStateParser(string devicePackageId)
        {
            var version = this.GetGdsDeviceChannelComponentsStateVersion(devicePackageId);
            if (version != null)
            {
                return this.GetGdsComponentStateResponseParser(devicePackageId, version);
            }

            Log.Error($"Neither gds-device-channel.components-state nor selsatia-one-channel.components-state defined version in device package {devicePackageId}.");
            return this.defaultEmptyComponentsStateParser;
        }

        /// <summary>
        /// Reads the same components-state version as GetComponentsStateParser, so both parser
        /// kinds are chosen from one version.
        /// </summary>
        public IGdsCurrentComponentResponseParser GetCurrentComponentParser(string devicePackageId)
        {
            var version = this.GetGdsDeviceChannelComponentsStateVersion(devicePackageId);
            if (version != null)
            {
                return this.GetGdsCurrentComponentResponseParser(devicePackageId, version);
            }

            Log.Error($"No gds-device-channel.components-state version in device package {devicePackageId}.");
            return this.defaultEmptyCurrentComponentsParser;
        }

        private IGdsComponentsStateResponseParser GetGdsComponentStateResponseParser(string devicePackageId, System.Version version)
        {
            // SingleOrDefault throws InvalidOperationException if two parsers accept the same
            // version, instead of falling back; none gives null and the fallback.
            var parser = this.gdsComponentsStateResponseParsers.SingleOrDefault(p => p.CanParse(version));
            if (parser is null)
            {
                Log.Error($@"No JSON parser found for {devicePackageId} and Gds-Device-Channel.Components-State version {version}");
                return this.defaultEmptyComponentsStateParser;
            }

            return parser;
        }

        private IGdsCurrentComponentResponseParser GetGdsCurrentComponentResponseParser(string devicePackageId, System.Version version)
        {
            // Same rule as the components-state lookup: exactly one accepting parser is used, none
            // gives the fallback, and two or more throw.
            var parser = this.gdsCurrentComponentResponseParsers.SingleOrDefault(p => p.CanParse(version));
            if (parser is null)
            {
                Log.Error($@"No JSON parser found for {devicePackageId} and Gds-Device-Channel.Components-State version {version}");
                return this.defaultEmptyCurrentComponentsParser;
            }

            return parser;
        }
    }
}
