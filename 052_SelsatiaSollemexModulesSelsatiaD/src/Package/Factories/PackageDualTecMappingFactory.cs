/*
 * Combines the function mappings and channel infos from several raw DualTec mapping sets into
 * package mappings. Function mappings missing any of their five URNs are logged and dropped, and
 * channel infos are indexed by channel URN. Each valid function mapping yields one entry, whose
 * sensor and actuator classifications come from the matching channel info or fall back to Trigger
 * and Lightstrip. After that, every Sensor-classified channel that no valid mapping uses as its
 * sensor yields an extra entry with empty function, style and actuator fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Mapping;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Factories
{
    public class PackageDualTecMappingFactory : IPackageModuleSpecificMappingFactory<IPackageDualTecMapping, RawDualTecMappings>
    {
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(PackageDualTecMappingFactory));

        /// <summary>
        /// Used when a sensor channel has no channel info, or its info has no classification.
        /// </summary>
        private const DualTecChannelClassification DefaultSensorClassification = DualTecChannelClassification.Trigger;

        /// <summary>
        /// The actuator counterpart of the default above.
        /// </summary>
        private const DualTecChannelClassification DefaultActuatorClassification = DualTecChannelClassification.Lightstrip;

        /// <summary>
        /// Create is an iterator, so none of this runs until the result is enumerated, and it runs
        /// again on each enumeration. The raw input is materialized once per run so that both
        /// passes read the same sets.
        /// </summary>
        public IEnumerable<IPackageDualTecMapping> Create(IEnumerable<RawDualTecMappings> rawMappings)
        {
            var mappings = rawMappings.ToArray();

            // SelectManyNotNull skips null mapping sets and null FunctionMappings lists before
            // validation.
            var functionMappings = CollectValidFunctionMappings(
                this.SelectManyNotNull(mappings, mapping => mapping.FunctionMappings).ToArray()).ToArray();

            var providedChannelInfoMappings = this.SelectManyNotNull(mappings, mapping => mapping.ChannelInfos).ToArray();
            IDictionary<string, RawDualTecChannelInfo> channelInfos = CollectValidChannelInfos(providedChannelInfoMappings);

            foreach (RawDualTecFunctionMapping functionMapping in functionMappings)
            {
                // Example: a mapping whose sensor URN has a channel info with a null
                // classification gets Trigger, and one whose actuator URN has no channel info at
                // all gets Lightstrip.
                yield return new PackageDualTecMapping
                {
                    FunctionUrn = functionMapping.FunctionUrn,
                    SensorChannelUrn = functionMapping.SensorChannelUrn,
                    SensorChannelClassification =
                        !channelInfos.ContainsKey(functionMapping.SensorChannelUrn)
                        ? DefaultSensorClassification
                        : channelInfos[functionMapping.SensorChannelUrn].Classification ?? DefaultSensorClassification,
                    SensorStyleUrn = functionMapping.SensorStyleUrn,
                    ActuatorChannelUrn = functionMapping.ActuatorChannelUrn,
                    ActuatorChannelClassification =
                        !channelInfos.ContainsKey(functionMapping.ActuatorChannelUrn)
                        ? DefaultActuatorClassification
                        : channelInfos[functionMapping.ActuatorChannelUrn].Classification ?? DefaultActuatorClassification,
                    ActuatorStyleUrn = functionMapping.ActuatorStyleUrn,
                };
            }

            // add additional sensor channels with undefined function and no actuator,
            // for exactly those channels that are not contained in function mappings within any classification

            string[] unusedSensorUrns = functionMappings.Select(functionMapping => functionMapping.SensorChannelUrn).ToArray();

            // unusedSensorUrns holds the sensor URNs of the valid function mappings, so this
            // filter keeps only Sensor channels that no mapping references. For example, with
            // Sensor channels A and B and one mapping using A, only B is added.
            RawDualTecChannelInfo[] additionalSensorChannelInfos = channelInfos.Values.Where(channelInfo =>
                channelInfo.Classification == DualTecChannelClassification.Sensor
                && !unusedSensorUrns.Contains(channelInfo.ChannelUrn)).ToArray();
            if (additionalSensorChannelInfos != null)
            {
                foreach (var channelInfo in additionalSensorChannelInfos)
                {
                    // The filter above already guarantees the Sensor classification here, and the
                    // actuator classification is left at the enum default.
                    yield return new PackageDualTecMapping
                    {
                        FunctionUrn = string.Empty,
                        SensorChannelUrn = channelInfo.ChannelUrn,
                        SensorChannelClassification = channelInfo.Classification ?? DualTecChannelClassification.Sensor,
                        SensorStyleUrn = string.Empty,
                        ActuatorChannelUrn = string.Empty,
                        ActuatorChannelClassification = default,
                        ActuatorStyleUrn = string.Empty,
                    };
                }
            }
        }

        /// <summary>
        /// Flattens the selected child collections, skipping a null source, null elements and null
        /// projections, and stays lazy until enumerated.
        /// </summary>
        private IEnumerable<TOut> SelectManyNotNull<TIn, TOut>(IEnumerable<TIn> enumeration, Func<TIn, IEnumerable<TOut>> select)
        {
            if (enumeration != null)
            {
                foreach (var element in enumeration)
                {
                    if (element != null)
                    {
                        var projection = select(element);
                        if (projection != null)
                        {
                            foreach (var projectedElement in projection)
                            {
                                yield return projectedElement;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A mapping is kept only when all five URNs are non-blank. Create relies on this because
        /// it uses the sensor and actuator URNs as dictionary keys, and a null key would make the
        /// lookup throw.
        /// </summary>
        private IEnumerable<RawDualTecFunctionMapping> CollectValidFunctionMappings(
            params RawDualTecFunctionMapping[] rawFunctionMappings)
        {
            IList<RawDualTecFunctionMapping> functionMappings = new List<RawDualTecFunctionMapping>();
            foreach (var rawFunctionMapping in rawFunctionMappings)
            {
                if (!string.IsNullOrWhiteSpace(rawFunctionMapping.FunctionUrn)
                    && !string.IsNullOrWhiteSpace(rawFunctionMapping.SensorChannelUrn)
                    && !string.IsNullOrWhiteSpace(rawFunctionMapping.SensorStyleUrn)
                    && !string.IsNullOrWhiteSpace(rawFunctionMapping.ActuatorChannelUrn)
                    && !string.IsNullOrWhiteSpace(rawFunctionMapping.ActuatorStyleUrn))
                {
                    functionMappings.Add(rawFunctionMapping);
                }
                else
                {
                    // Invalid mappings are only logged at debug level, so they vanish from the
                    // result without raising an error.
                    Log.Debug(
                        $"Ignored invalid function mapping: {rawFunctionMapping.FunctionUrn}.");
                }
            }

            return functionMappings;
        }

        /// <summary>
        /// The first info for a URN wins, and later duplicates or infos with a null URN are logged
        /// and skipped. Unlike function mappings, only a null URN is rejected here, while a blank
        /// one is kept.
        /// </summary>
        private IDictionary<string, RawDualTecChannelInfo> CollectValidChannelInfos(params RawDualTecChannelInfo[] rawChannelInfos)
        {
            IDictionary<string, RawDualTecChannelInfo> channelInfos = new Dictionary<string, RawDualTecChannelInfo>();
            foreach (var rawFunctionMapping in rawChannelInfos)
            {
                var key = rawFunctionMapping.ChannelUrn;
                if (key != null && !channelInfos.ContainsKey(key))
                {
                    channelInfos.Add(key, rawFunctionMapping);
                }
                else
                {
                    Log.Debug(
                        $"Ignored invalid function info: {rawFunctionMapping.ChannelUrn}.");
                }
            }

            return channelInfos;
        }
    }
}
