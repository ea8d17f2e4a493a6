/*
 * Turns raw channel models into channel definitions keyed by URN, and needs exactly one data point
 * definition dictionary among the extra arguments. Each raw channel must pass three logged checks:
 * its URN is present, every data point has an index, and every non-blank data point type URN is
 * known. A channel that names a base type is built only after its base, and inherits the base's
 * name, default indexes and any data points it does not redefine. Channels with a missing,
 * duplicated or looping base chain are logged and skipped.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using static Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels.RawDefinitionsModel;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Logging;
using PackageChannel = Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.PackageDefinitionsModel.Channel;
using PackageChannelDataPoint = Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.PackageDefinitionsModel.ChannelDataPoint;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Factories.DefinitionsFactories
{
    public class DefinitionChannelsFactory : IDefinitionsSubFactory<IChannelDefinition, Channel>
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(DefinitionChannelsFactory));

        /// <summary>
        /// Checks on the params args of Create. The count must be exactly one because
        /// VerifyNecessaryDefinitions uses SingleOrDefault, which throws when two arguments match.
        /// </summary>
        private static readonly IEnumerable<Func<IEnumerable<object>, bool>> ArgumentValidations = new[]
        {
            ValidateArguments(args => args.Count(arg => arg is IDictionary<string, IDataPointDefinition>).Equals(1),
                "The Channels could not be evaluated because of there are no Datapoints given.")};

        /// <summary>
        /// Run in order for every channel. All stops at the first failure, so a rejected channel
        /// logs one warning. A blank TypeUrn passes the third check and later gives a data point
        /// with no type definition.
        /// </summary>
        private static readonly IEnumerable<Func<IDictionary<string, IDataPointDefinition>, Channel, bool>> ChannelValidations = new[]
        {
            ValidateChannelDefinition((_, channel) => string.IsNullOrWhiteSpace(channel.Urn).Equals(false),
                channel => $"The Channel with name = {channel.EntityName} was ignored because the URN was missing."),
            ValidateChannelDefinition((_, channel) => channel.DataPoints.All(dp => dp.Index.HasValue),
                channel => $"The Channel with name = {channel.EntityName} was ignored because one ore more Datapoint URN(s) are missing."),
            ValidateChannelDefinition((datapoints, channel) => channel.DataPoints.All(dp => string.IsNullOrWhiteSpace(dp.TypeUrn) || datapoints.ContainsKey(dp.TypeUrn)),
                channel => $"The Channel with name = {channel.EntityName} was ignored because one ore more Datapoint URN(s) are unknown.")
        };

        /// <summary>
        /// If an argument check fails, an empty dictionary is returned instead of throwing. The raw
        /// models are materialized once so that base lookups can scan them again and again.
        /// </summary>
        public IDictionary<string, IChannelDefinition> Create(IEnumerable<Channel> rawModels, params object[] args) => ArgumentValidations
            .All(validation => validation(args)) ? CreateChannelDefinitions(VerifyNecessaryDefinitions<IDataPointDefinition>(args), rawModels.ToArray()) : new Dictionary<string, IChannelDefinition>();

        /// <summary>
        /// Wraps a predicate so that a false result, or a null predicate, logs the message (or a
        /// general fallback) and returns false.
        /// </summary>
        private static Func<IEnumerable<object>, bool> ValidateArguments(Func<IEnumerable<object>, bool> evaluate, string message) => args =>
        {
            if (evaluate?.Invoke(args) ?? false)
            {
                return true;
            }

            Log.Warn(message ?? "The Channels could not be evaluated because of missing dependencies.");
            return false;
        };

        /// <summary>
        /// Same wrapping for per-channel checks, with the warning text built from the rejected
        /// channel.
        /// </summary>
        private static Func<IDictionary<string, IDataPointDefinition>, Channel, bool> ValidateChannelDefinition(Func<IDictionary<string, IDataPointDefinition>, Channel, bool> evaluate, Func<Channel, string> message) => (datapoints, channel) =>
        {
            if (evaluate?.Invoke(datapoints, channel) ?? false)
            {
                return true;
            }

            Log.Warn(message?.Invoke(channel) ?? $"The channel with urn = {channel.Urn} and name = {channel.EntityName} was ignored.");
            return false;
        };

        /// <summary>
        /// Returns null when no argument matches. Create calls it only after the argument checks
        /// have confirmed a single match.
        /// </summary>
        private IDictionary<string, T> VerifyNecessaryDefinitions<T>(params object[] args) => args.SingleOrDefault(arg => arg is IDictionary<string, T>) as IDictionary<string, T>;

        /// <summary>
        /// Walks the base chain from rawModel and records each URN; seeing a URN a second time
        /// means a loop. For example, if A is based on B and B on A, the walk adds A, then B, then
        /// fails to add A again and returns true. It returns false at a channel without a base, or
        /// when a base URN matches zero or several channels, and CreateChannelDefinition reports
        /// those cases separately.
        /// </summary>
        private static bool HasBaseCycle(IReadOnlyCollection<Channel> rawModels, Channel rawModel)
        {
            var visited = new HashSet<string>();
            var current = rawModel;
            while (current != null && !string.IsNullOrWhiteSpace(current.BaseTypeUrn))
            {
                if (!visited.Add(current.Urn))
                {
                    return true;
                }

                var baseUrn = current.BaseTypeUrn;
                // Take(2) is enough to tell a single match from duplicates without scanning the
                // rest.
                var matches = rawModels.Where(model => baseUrn.Equals(model.Urn)).Take(2).ToArray();
                if (matches.Length != 1)
                {
                    return false;
                }

                current = matches[0];
            }

            return false;
        }

        private IDictionary<string, IChannelDefinition> CreateChannelDefinitions(IDictionary<string, IDataPointDefinition> dataPoints, IReadOnlyCollection<Channel> rawModels)
        {
            var result = new Dictionary<string, IChannelDefinition>();
            // Channels are handled in input order. A base already built through recursion is
            // skipped by the ContainsKey check.
            rawModels.ForEach(rawModel => CreateChannelDefinition(result, dataPoints, rawModels, rawModel));
            return result;
        }

        /// <summary>
        /// Recursion builds the base channel before the derived one. The ContainsKey check stops a
        /// channel from being built twice when several channels share a base. A channel whose base
        /// chain loops back on itself is logged and left out.
        /// </summary>
        private void CreateChannelDefinition(IDictionary<string, IChannelDefinition> channels, IDictionary<string, IDataPointDefinition> dataPoints, IReadOnlyCollection<Channel> rawModels, Channel rawModel)
        {
            if (!ChannelValidations.All(validation => validation(dataPoints, rawModel)) || channels.ContainsKey(rawModel.Urn))
            {
                return;
            }

            IChannelDefinition ancestor = null;
            if (string.IsNullOrWhiteSpace(rawModel.BaseTypeUrn).Equals(false))
            {
                if (HasBaseCycle(rawModels, rawModel))
                {
                    Log.Warn($"Channel {rawModel.Urn} is not recognized because its base chain loops back on itself.");
                    return;
                }

                // Exactly one raw channel must carry the base URN. If none or several do, the
                // derived channel is rejected.
                if (rawModels.Count(model => rawModel.BaseTypeUrn.Equals(model.Urn)).Equals(1))
                {
                    CreateChannelDefinition(channels, dataPoints, rawModels, rawModels.Single(model => rawModel.BaseTypeUrn.Equals(model.Urn)));
                }
                else
                {
                    Log.Warn($"Channel {rawModel.Urn} is not recognized because its base {rawModel.BaseTypeUrn} was not found.");
                    return;
                }

                // The base can still be absent after recursion when it failed its own validations
                // or base checks, so the derived channel is dropped as well.
                if (channels.ContainsKey(rawModel.BaseTypeUrn).Equals(true))
                {
                    ancestor = channels[rawModel.BaseTypeUrn];
                }
                else
                {
                    Log.Warn($"Channel {rawModel.Urn} is not recognized because its base {rawModel.BaseTypeUrn} was not found.");
                    return;
                }
            }

            // Values on the raw model win over the base's. When both are absent, the name becomes
            // empty and the default indexes become 0. BaseTypeUrn is stored as empty, not null.
            var channel = new PackageChannel
            {
                Urn = rawModel.Urn,
                Name = rawModel.EntityName ?? ancestor?.Name ?? string.Empty,
                BaseTypeUrn = rawModel.BaseTypeUrn ?? string.Empty,
                DefaultReadIndex = rawModel.DefaultReadIndex ?? ancestor?.DefaultReadIndex ?? 0,
                DefaultWriteIndex = rawModel.DefaultWriteIndex ?? ancestor?.DefaultWriteIndex ?? 0,
                DataPointDefinitions = CreateChannelDatapointDefinitions(rawModel, dataPoints, ancestor)
            };

            channels.Add(channel.Urn, channel);
        }

        /// <summary>
        /// The channel's own data points are added first, keyed by index; for a repeated index the
        /// first one is kept and a warning is logged. Base data points are then copied only for
        /// indexes that were not redefined. For example, own index 2 over a base with indexes 1 and
        /// 2 ends with its own 2 and the base's 1.
        /// </summary>
        private IDictionary<int, IChannelDataPointDefinition> CreateChannelDatapointDefinitions(Channel rawModel, IDictionary<string, IDataPointDefinition> datapoints, IChannelDefinition ancestor = null)
        {
            var result = new Dictionary<int, IChannelDataPointDefinition>();
            foreach (var rawDatapoint in rawModel.DataPoints)
            {
                // The base data point with the same index, if there is one, supplies fallback
                // values for fields the raw data point leaves null.
                var datapoint = CreateChannelDatapointDefinition(rawDatapoint, !string.IsNullOrWhiteSpace(rawDatapoint.TypeUrn) ? datapoints[rawDatapoint.TypeUrn] : null, ancestor?.DataPoints.SingleOrDefault(dp => dp.Index.Equals(rawDatapoint.Index)));
                if (result.ContainsKey(datapoint.Index).Equals(false))
                {
                    result.Add(datapoint.Index, datapoint);
                }
                else
                {
                    Log.Warn($"Datapoint {rawDatapoint.Index} of channel {rawModel.Urn} was ignored because it was defined multiple times.");
                }
            }

            if (ancestor is not null)
            {
                ancestor.DataPoints.ForEach(dp =>
                {
                    if (result.ContainsKey(dp.Index).Equals(false))
                    {
                        result.Add(dp.Index, dp);
                    }
                });
            }

            return result;
        }

        /// <summary>
        /// The channel checks have already confirmed that Index has a value, so GetValueOrDefault
        /// does not fall back to 0 here. Name and the access flags come from the raw data point
        /// first, while description, URN, value and subtype come from the type definition first.
        /// Both groups fall back to the base data point.
        /// </summary>
        private IChannelDataPointDefinition CreateChannelDatapointDefinition(ChannelDataPoint rawDatapoint, IDataPointDefinition definitionDatapoint = null, IChannelDataPointDefinition ancestorDatapoint = null) => new PackageChannelDataPoint
        {
            Index = rawDatapoint.Index.GetValueOrDefault(),
            Name = rawDatapoint.Name ?? ancestorDatapoint?.Name,
            Description = definitionDatapoint?.Description ?? ancestorDatapoint?.Description,
            Urn = definitionDatapoint?.Urn ?? ancestorDatapoint?.Urn,
            Value = definitionDatapoint?.Value ?? ancestorDatapoint?.Value,
            Subtype = definitionDatapoint?.Subtype ?? ancestorDatapoint?.Subtype,
            Mandatory = rawDatapoint.Mandatory ?? ancestorDatapoint?.Mandatory,
            Read = rawDatapoint.Read ?? ancestorDatapoint?.Read,
            Write = rawDatapoint.Write ?? ancestorDatapoint?.Write,
            Event = rawDatapoint.Event ?? ancestorDatapoint?.Event
        };
    }
}
