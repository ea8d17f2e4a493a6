/*
 * Turns raw package feature definitions into package feature models. Create first builds every
 * channel mapping from the lazy raw mapping definitions and then builds the device features.
 * Supported features take their channel type and parameter sets from the matching mapping, looked
 * up by type URN. Featured channels whose Id or Name holds a variable, and which carry a Count,
 * expand into one numbered channel per index, using the variable resolver. Invalid raw entries are
 * logged at debug level and dropped, not thrown. An empty result is reported as null.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Package.DeviceFeatures;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package.DeviceFeatures;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Factories
{
    /// <summary>
    /// Stateless apart from the three injected collaborators, so one instance can build definitions
    /// for any number of packages.
    /// </summary>
    public class FeatureDefinitionsFactory : IFeatureDefinitionsFactory
    {
        /// <summary>
        /// Builds the parameter sets attached to each channel mapping.
        /// </summary>
        private readonly IParameterSetsFactory parameterSetsFactory;
        /// <summary>
        /// Detects variables in channel Id and Name templates and fills in the per-index values
        /// when a channel is expanded by Count.
        /// </summary>
        private readonly IPackageVariableResolver packageVariableResolver;
        /// <summary>
        /// Builds the slot definitions model from each device's raw slot definitions.
        /// </summary>
        private readonly IDefinitionSlotsFactory definitionSlotsFactory;

        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(FeatureDefinitionsFactory));

        public FeatureDefinitionsFactory(IParameterSetsFactory parameterSetsFactory, IPackageVariableResolver packageVariableResolver, IDefinitionSlotsFactory definitionSlotsFactory)
        {
            this.parameterSetsFactory = parameterSetsFactory;
            this.packageVariableResolver = packageVariableResolver;
            this.definitionSlotsFactory = definitionSlotsFactory;
        }

        /// <summary>
        /// A null feature array skips all work and falls through to the log and null return.
        /// Otherwise the Lazy's Value is read here, so mappings are resolved only when features
        /// exist. Device features come from each definition's DeviceFeatures, and component
        /// features are flattened across all definitions. A result is returned when device features
        /// exist or at least one component feature does, so a package with only component features
        /// still gets a model whose DeviceFeatures is null.
        /// </summary>
        public IPackageFeatureDefinitions Create(string packageId, System.Lazy<IRawChannelMappingDefinitions[]> rawChannelMappingDefinitions, params IRawFeatureDefinitions[] rawFeaturesDefinitions)
        {
            if (rawFeaturesDefinitions != null)
            {
                var packageChannelMappings = this.CreateChannelMappings(rawChannelMappingDefinitions);
                var deviceFeatures = this.CreateDeviceFeatures(
                    packageId,
                    packageChannelMappings,
                    rawFeaturesDefinitions.Select(device => device.DeviceFeatures).ToArray()
                );
                var componentFeatures = this.CreateComponentsFeatures(
                    rawFeaturesDefinitions.SelectMany(device => device.ComponentsFeatures)
                )?.ToArray() ?? System.Array.Empty<IPackageComponentFeatures>();
                if (deviceFeatures != null || componentFeatures.Any())
                {
                    return new Models.DeviceFeatures.PackageFeatureDefinitions
                    {
                        DeviceFeatures = deviceFeatures,
                        ComponentsFeatures = componentFeatures,
                    };
                }
            }

            Log.Debug($"Failed to create feature definitions for \"{packageId}\".\nThere are no device or component features defined.");
            return null;
        }

        /// <summary>
        /// Every mapping from every raw mapping group is flattened into one array, which is later
        /// searched by type URN.
        /// </summary>
        private PackageChannelMapping[] CreateChannelMappings(System.Lazy<IRawChannelMappingDefinitions[]> rawChannelMappingDefinitions) => rawChannelMappingDefinitions.Value.SelectMany(mappings => this.CreatePackageChannelMappings(mappings.ChannelMappings)).ToArray();

        /// <summary>
        /// One mapping is yielded per raw definition, with no validation, so entries with empty
        /// type URNs are kept as well.
        /// </summary>
        private IEnumerable<PackageChannelMapping> CreatePackageChannelMappings(IEnumerable<IRawChannelMappingDefinition> mappingsChannelMappings)
        {
            foreach (var def in mappingsChannelMappings)
            {
                yield return new PackageChannelMapping
                {
                    TypeUrn = def.TypeUrn,
                    ChannelTypeUrn = def.ChannelTypeUrn,
                    ParameterSets = this.parameterSetsFactory.Create(def.ParameterSets.ToArray()),
                };
            }
        }

        /// <summary>
        /// Provided and supported features are pooled across all devices, and a null device entry
        /// adds nothing. Slot definitions are built as well, but they alone do not produce a
        /// result: if neither pooled list yields a valid feature, null is returned even when slots
        /// exist.
        /// </summary>
        private IPackageDeviceFeatures CreateDeviceFeatures(string packageId, PackageChannelMapping[] channelMappings, params IRawDeviceFeatures[] rawDevicesFeatures)
        {
            var providedFeatures = rawDevicesFeatures
                .SelectMany(rawDeviceFeatures => rawDeviceFeatures?.ProvidedFeatures ?? System.Array.Empty<IRawProvidedFeature>()).ToArray();
            if (providedFeatures != null)
            {
                var supportedFeatures = rawDevicesFeatures
                    .SelectMany(rawDeviceFeatures => rawDeviceFeatures?.SupportedFeatures ?? System.Array.Empty<IRawSupportedFeature>()).ToArray();
                if (supportedFeatures != null)
                {
                    var packageProvidedFeatures = this.CreateProvidedFeatures(providedFeatures)?.ToArray() ?? System.Array.Empty<IPackageProvidedFeature>();
                    var packageSupportedFeatures = this.CreateSupportedFeatures(supportedFeatures, channelMappings)?.ToArray() ?? System.Array.Empty<IPackageSupportedFeature>();
                    var packageSlotsDefinitions = this.CreateSlotDefinitions(rawDevicesFeatures);
                    if (packageProvidedFeatures.Any() || packageSupportedFeatures.Any())
                    {
                        return new Models.DeviceFeatures.PackageDeviceFeatures
                        {
                            ProvidedFeatures = packageProvidedFeatures,
                            SupportedFeatures = packageSupportedFeatures,
                            SlotDefinitions = packageSlotsDefinitions,
                        };
                    }
                }
            }

            Log.Debug($"Failed to create device features for \"{packageId}\".\nThere are no featured defined.");
            return null;
        }

        /// <summary>
        /// Drops raw provided features that fail validation, keeping the order of the rest.
        /// </summary>
        private IEnumerable<IPackageProvidedFeature> CreateProvidedFeatures(IEnumerable<IRawProvidedFeature> rawProvidedFeatures)
        {
            foreach (var rawProvidedFeature in rawProvidedFeatures)
            {
                var packageProvidedFeature = this.CreateProvidedFeature(rawProvidedFeature);
                if (packageProvidedFeature != null)
                {
                    yield return packageProvidedFeature;
                }
            }
        }

        /// <summary>
        /// A provided feature is kept only when it has a non-whitespace TypeUrn and at least one
        /// valid featured channel, after any Count expansion. The two failures write different
        /// debug messages.
        /// </summary>
        private IPackageProvidedFeature CreateProvidedFeature(IRawProvidedFeature rawProvidedFeature)
        {
            if (!string.IsNullOrWhiteSpace(rawProvidedFeature?.TypeUrn))
            {
                var packageFeaturedChannels = this.CreateFeaturedChannels(rawProvidedFeature.FeaturedChannels)?.ToArray() ?? System.Array.Empty<IPackageFeaturedChannel>();
                if (packageFeaturedChannels.Any())
                {
                    return new Models.DeviceFeatures.PackageProvidedFeature
                    {
                        TypeUrn = rawProvidedFeature.TypeUrn,
                        FeaturedChannels = packageFeaturedChannels,
                    };
                }

                Log.Debug($"Failed to create provided feature \"{rawProvidedFeature.TypeUrn}\".\nNo featured channels defined.");
            }
            else
            {
                Log.Debug("Failed to create provided feature without TypeUrn.");
            }

            return null;
        }

        /// <summary>
        /// PackageChannelMapping is a struct, so when no TypeUrn matches, FirstOrDefault returns
        /// the default value with null ChannelTypeUrn and ParameterSets rather than null. The
        /// comparison is an ordinal, case-sensitive string equality.
        /// </summary>
        private PackageChannelMapping GetMatchingChannelMapping(string mappingTypeUrn, PackageChannelMapping[] channelMappings) => channelMappings.FirstOrDefault(mapping => string.Equals(mapping.TypeUrn, mappingTypeUrn));

        /// <summary>
        /// Flattens because one raw channel can expand into several package channels.
        /// </summary>
        private IEnumerable<IPackageFeaturedChannel> CreateFeaturedChannels(IEnumerable<IRawFeaturedChannel> rawFeaturedChannels)
        {
            foreach (var featuredChannel in rawFeaturedChannels)
            {
                var packageFeaturedChannels = this.CreateFeaturedChannel(featuredChannel)?.ToArray();
                if (packageFeaturedChannels != null)
                {
                    foreach (var channel in packageFeaturedChannels)
                    {
                        yield return channel;
                    }
                }
            }
        }

        /// <summary>
        /// A channel passes validation when it has either both a Name and an Id, or a TypeUrn. Any
        /// null text field becomes an empty string. This is an iterator, so the failure log runs
        /// only when a caller enumerates it.
        /// </summary>
        private IEnumerable<IPackageFeaturedChannel> CreateFeaturedChannel(IRawFeaturedChannel rawFeaturedChannel)
        {
            if ((!string.IsNullOrWhiteSpace(rawFeaturedChannel?.Name) && !string.IsNullOrWhiteSpace(rawFeaturedChannel.Id)) || !string.IsNullOrWhiteSpace(rawFeaturedChannel?.TypeUrn))
            {
                // The datapoints array is built once and the same array is assigned to every
                // expanded copy.
                var packageFeaturedChannelDatapoints = this.CreateFeaturedChannelDatapoints(rawFeaturedChannel.Datapoints)?.ToArray() ?? System.Array.Empty<IPackageFeaturedChannelDatapoint>();
                var count = rawFeaturedChannel.Count;

                // Expansion needs both a non-null Count and a variable in Id or Name. A Count
                // without a variable yields a single channel, and so does a variable without a
                // Count.
                if (count != null && (this.packageVariableResolver.TemplateContainsVariable(rawFeaturedChannel.Id ?? string.Empty) || this.packageVariableResolver.TemplateContainsVariable(rawFeaturedChannel.Name ?? string.Empty)))
                {
                    // Indices run from 1 to Count inclusive. For example, Count 3 yields three
                    // channels for indices 1, 2 and 3, and a Count of 0 or less yields none, so
                    // the channel disappears.
                    for (var current = 1; current <= count; current++)
                    {
                        yield return new Models.DeviceFeatures.PackageFeaturedChannel
                        {
                            Id = this.CreateNumberedValue(current, rawFeaturedChannel.Id) ?? string.Empty,
                            Name = this.CreateNumberedValue(current, rawFeaturedChannel.Name) ?? string.Empty,
                            TypeUrn = rawFeaturedChannel.TypeUrn ?? string.Empty,
                            DisplayNameRule = rawFeaturedChannel.DisplayNameRule ?? string.Empty,
                            IconProviderRule = rawFeaturedChannel.IconProviderRule ?? string.Empty,
                            Datapoints = packageFeaturedChannelDatapoints,
                        };
                    }
                }
                else
                {
                    yield return new Models.DeviceFeatures.PackageFeaturedChannel
                    {
                        Id = rawFeaturedChannel.Id ?? string.Empty,
                        Name = rawFeaturedChannel.Name ?? string.Empty,
                        TypeUrn = rawFeaturedChannel.TypeUrn ?? string.Empty,
                        DisplayNameRule = rawFeaturedChannel.DisplayNameRule ?? string.Empty,
                        IconProviderRule = rawFeaturedChannel.IconProviderRule ?? string.Empty,
                        Datapoints = packageFeaturedChannelDatapoints,
                    };
                }

                // Stops here so the failure log below is reached only by input that fails
                // validation.
                yield break;
            }

            Log.Debug($"Failed to create featured channel with TypeUrn \"{rawFeaturedChannel?.TypeUrn}\" and DisplayNameRule \"{rawFeaturedChannel?.DisplayNameRule}\".\nBoth values must not be empty or whitespace.");
        }

        /// <summary>
        /// Null stays null, and text without a variable is returned as is. Otherwise the resolver's
        /// GetTextValue is given the template, the index and 1.
        /// </summary>
        private string CreateNumberedValue(int current, string value = null)
        {
            if (value != null)
            {
                var temp = value;
                return this.packageVariableResolver.TemplateContainsVariable(temp)
                    ? this.packageVariableResolver.GetTextValue(temp, current, 1)
                    : value;
            }

            return value;
        }

        /// <summary>
        /// Drops datapoints that fail validation, so an input of three entries with one blank name
        /// gives two.
        /// </summary>
        private IEnumerable<IPackageFeaturedChannelDatapoint> CreateFeaturedChannelDatapoints(IEnumerable<IRawFeaturedChannelDatapoint> rawDatapoints)
        {
            foreach (var rawDatapoint in rawDatapoints)
            {
                var packageDatapoint = this.CreateFeaturedChannelDatapoint(rawDatapoint);
                if (packageDatapoint != null)
                {
                    yield return packageDatapoint;
                }
            }
        }

        /// <summary>
        /// Both SourceName and TargetName must be non-whitespace. Otherwise the datapoint is logged
        /// and dropped.
        /// </summary>
        private IPackageFeaturedChannelDatapoint CreateFeaturedChannelDatapoint(IRawFeaturedChannelDatapoint rawDatapoint)
        {
            if (!string.IsNullOrWhiteSpace(rawDatapoint?.SourceName) && !string.IsNullOrWhiteSpace(rawDatapoint.TargetName))
            {
                return new Models.DeviceFeatures.PackageFeaturedChannelDatapoint
                {
                    SourceName = rawDatapoint.SourceName,
                    TargetName = rawDatapoint.TargetName,
                };
            }

            Log.Debug($"Failed to create featured channel datapoint with SourceName \"{rawDatapoint?.SourceName}\" and TargetName \"{rawDatapoint?.TargetName}\".\nBoth values must not be empty or whitespace.");
            return null;
        }

        /// <summary>
        /// Null device entries are skipped, and each remaining one is passed to the slots factory.
        /// With several devices only the first result is kept, after a debug note. With none, null
        /// is returned.
        /// </summary>
        private IPackageSlotsDefinitionsModel CreateSlotDefinitions(params IRawDeviceFeatures[] rawDevicesFeatures)
        {
            var definitions = rawDevicesFeatures.Where(def => def != null);

            var features = definitions.Select(feat => this.definitionSlotsFactory.Create(feat.SlotDefinitions)).ToArray();
            if (features != null)
            {
                if (features.Length > 1)
                {
                    Log.Debug("Only one device slot definition is supported.\nOnly the first found will be taken into account");
                }
                else if (features.Length == 0)
                {
                    Log.Debug("No valid slot definition found.");
                    return null;
                }

                return features.First();
            }

            return null;
        }

        /// <summary>
        /// Every channel mapping is passed along so that each supported feature can look up its own
        /// mapping.
        /// </summary>
        private IEnumerable<IPackageSupportedFeature> CreateSupportedFeatures(IEnumerable<IRawSupportedFeature> rawSupportedFeatures, params PackageChannelMapping[] channelMappings)
        {
            foreach (var rawSupportedFeature in rawSupportedFeatures)
            {
                var packageSupportedFeature = this.CreateSupportedFeature(rawSupportedFeature, channelMappings);
                if (packageSupportedFeature != null)
                {
                    yield return packageSupportedFeature;
                }
            }
        }

        /// <summary>
        /// Requires both TypeUrn and MappingTypeUrn. When no mapping matches, the feature is still
        /// created, with null ChannelTypeUrn and ParameterSets taken from the default struct.
        /// </summary>
        private IPackageSupportedFeature CreateSupportedFeature(IRawSupportedFeature rawSupportedFeature, params PackageChannelMapping[] channelMappings)
        {
            if (!string.IsNullOrWhiteSpace(rawSupportedFeature?.TypeUrn) && !string.IsNullOrWhiteSpace(rawSupportedFeature.MappingTypeUrn))
            {
                var mapping = this.GetMatchingChannelMapping(rawSupportedFeature.MappingTypeUrn, channelMappings);
                var supportedFeatureDatapoints = this.CreateFeaturedChannelDatapoints(rawSupportedFeature.Datapoints)?.ToArray() ?? System.Array.Empty<IPackageFeaturedChannelDatapoint>();
                return new Models.DeviceFeatures.PackageSupportedFeature
                {
                    TypeUrn = rawSupportedFeature.TypeUrn,
                    MappingTypeUrn = rawSupportedFeature.MappingTypeUrn,
                    ChannelTypeUrn = mapping.ChannelTypeUrn,
                    ParameterSets = mapping.ParameterSets,
                    Datapoints = supportedFeatureDatapoints,
                };
            }

            Log.Debug($"Failed to create supported feature \"{rawSupportedFeature?.TypeUrn}/{rawSupportedFeature?.MappingTypeUrn}\".\nTypeUrn and MappingTypeUrn must not be null.");
            return null;
        }

        /// <summary>
        /// Keeps one model per non-null raw component entry, in input order.
        /// </summary>
        private IEnumerable<IPackageComponentFeatures> CreateComponentsFeatures(IEnumerable<IRawComponentFeatures> rawComponentsFeatures)
        {
            foreach (var rawComponentsFeature in rawComponentsFeatures)
            {
                var packageComponentFeatures = this.CreateComponentsFeature(rawComponentsFeature);
                if (packageComponentFeatures != null)
                {
                    yield return packageComponentFeatures;
                }
            }
        }

        /// <summary>
        /// The new model is built without copying any values from the raw entry. Only whether the
        /// entry is null decides the outcome.
        /// </summary>
        private IPackageComponentFeatures CreateComponentsFeature(IRawComponentFeatures rawComponentFeatures)
        {
            if (rawComponentFeatures != null)
            {
                return new Models.DeviceFeatures.PackageComponentFeatures();
            }

            return null;
        }

        /// <summary>
        /// A private value type that holds a built mapping only while a single Create call runs.
        /// Its default value stands for the case where no mapping matched.
        /// </summary>
        private struct PackageChannelMapping
        {
            public string TypeUrn { get; internal set; }

            public string ChannelTypeUrn { get; internal set; }

            public IPackageParameterSetsModel ParameterSets { get; internal set; }
        }
    }
}
