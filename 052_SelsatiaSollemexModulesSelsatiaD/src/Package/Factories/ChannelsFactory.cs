/*
 * Builds the channel models for a package by merging a raw device definition with the package's
 * channel and data point definitions. Create groups raw channels under a device key and keeps the
 * first channel for each type URN. ResolveDeviceChannels then passes each group to
 * ResolveChannels. Each defined channel becomes Count numbered copies, or one unnumbered channel,
 * and ResolveChannel gives it names, sort keys and object ids. Each data point starts from the
 * channel definition's entry, overlaid with the matching device override and package data point;
 * device values beat definition values, which beat the static defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Factories
{
    public class ChannelsFactory : IChannelsFactory
    {
        /// <summary>
        /// Fallback when a channel definition's data point URN matches no package data point. Its
        /// Value and Subtype are non-null, so ResolveChannelDataPoint builds new definitions from
        /// these empty objects rather than using the channel defaults.
        /// </summary>
        private static readonly PackageDefinitionsModel.DataPoint DefaultDefinitionDataPoint = new PackageDefinitionsModel.DataPoint
        {
            Name = string.Empty,
            Value = new PackageDefinitionsModel.ValueDefinition(),
            Subtype = new PackageDefinitionsModel.SubtypeDefinition()
        };

        /// <summary>
        /// Used in place of a device override when the raw channel has no data point with the
        /// definition's index.
        /// </summary>
        private static readonly RawDeviceDefinitionModel.DataPoint DefaultDeviceDataPoint = new RawDeviceDefinitionModel.DataPoint();

        private static readonly PackageChannelModel DefaultChannel = new PackageChannelModel
        {
            PackageId = string.Empty,
            Enabled = true,
            Visible = true
        };

        /// <summary>
        /// Last-resort values for data point fields. Its Value and Subtype instances are the same
        /// objects handed to every data point that falls back to them.
        /// </summary>
        private static readonly PackageChannelModel.DataPoint DefaultChannelDataPoint = new PackageChannelModel.DataPoint
        {
            TypeUrn = string.Empty,
            LogicalNameTemplate = string.Empty,
            Name = string.Empty,
            Description = string.Empty,
            ObvobexHint = null,
            Enabled = true,
            Visible = true,
            CachedValueTimeout = 0,
            ValueEvent = string.Empty,
            DefaultValueInit = string.Empty,
            DefaultValue = string.Empty,
            Value = new PackageChannelModel.ValueDefinition(string.Empty, string.Empty, string.Empty),
            Subtype = new PackageChannelModel.SubtypeDefinition(string.Empty, string.Empty, string.Empty),
        };


        /// <summary>
        /// The result always holds the name-plus-version group, even when that group ends up with
        /// no channels.
        /// </summary>
        public IDictionary<string, IEnumerable<IPackageChannelModel>> Create(string packageId, RawDeviceDefinitionModel deviceDefinitionRawModel, PackageDefinitionsModel packageDefinitionsModel)
        {
            // Top-level channels are filed under the device name concatenated with its version, so
            // name "X" and version "2" give the key "X2".
            var deviceVersion = deviceDefinitionRawModel.Name + deviceDefinitionRawModel.Version;
            var rawChannels = new Dictionary<string, IDictionary<string, RawDeviceDefinitionModel.Channel>>
            {
                [deviceVersion] = new Dictionary<string, RawDeviceDefinitionModel.Channel>()
            };

            foreach ( var channel in deviceDefinitionRawModel.Channels )
            {
                // Only the first channel per type URN is kept; later duplicates are skipped
                // without error.
                if ( !rawChannels[deviceVersion].ContainsKey( channel.TypeUrn ) )
                {
                    rawChannels[deviceVersion].Add(channel.TypeUrn, channel);
                }
            }

            foreach ( var device in deviceDefinitionRawModel.Devices )
            {
                // A sub-device whose name equals the name-plus-version key merges into the
                // top-level group, again keeping only the first channel per URN.
                if ( !rawChannels.ContainsKey( device.Name ) )
                {
                    rawChannels.Add( device.Name, new Dictionary<string, RawDeviceDefinitionModel.Channel>() );
                }

                foreach ( var channel in device.Channels )
                {
                    if ( !rawChannels[device.Name].ContainsKey(channel.TypeUrn) )
                    {
                        rawChannels[device.Name].Add(channel.TypeUrn, channel);
                    }
                }
            }

            return ResolveDeviceChannels( packageId, rawChannels, packageDefinitionsModel );
        }

        private static bool ToBool(string option)
        {
            // "M" or "O", in any case, mean true; null, empty or any other text means false.
            return !string.IsNullOrEmpty(option) && (option.ToUpperInvariant() == "M" || option.ToUpperInvariant() == "O");
        }

        private IDictionary<string, IEnumerable<IPackageChannelModel>> ResolveDeviceChannels(string packageId, IEnumerable<KeyValuePair<string, IDictionary<string, RawDeviceDefinitionModel.Channel>>> channels, PackageDefinitionsModel packageDefinitionsModel )
        {
            var result = new Dictionary<string, IEnumerable<IPackageChannelModel>>();

            foreach ( var channelsEntry in channels )
            {
                result.Add( channelsEntry.Key, ResolveChannels( packageId, channelsEntry.Value, packageDefinitionsModel ) );
            }

            return result;
        }

        private IEnumerable<IPackageChannelModel> ResolveChannels( string packageId, IEnumerable<KeyValuePair<string, RawDeviceDefinitionModel.Channel>> channels, PackageDefinitionsModel packageDefinitionsModel )
        {
            var resolvedChannels = new List<IPackageChannelModel>();

            // Host numbering restarts at 1 for each group, because ResolveChannels runs once per
            // group.
            var chlNum = 1;

            // Channels whose type URN has no channel definition are dropped before resolving.
            foreach ( var entry in channels.Where(channel => packageDefinitionsModel.GetChannelDefinition(channel.Key) != null).ToDictionary(entry => entry.Key,
                entry => entry.Value) )
            {
                var channelBase = packageDefinitionsModel.GetChannelDefinition( entry.Key );
                var channelRaw = entry.Value;
                // digits is the decimal width of Count, so a Count of 12 gives 2 and sort keys are
                // padded to two places. A Count of zero or less gives null and a single unnumbered
                // channel.
                var digits = channelRaw.Count > 0 ? channelRaw.Count.ToString().Length : (int?)null;

                if ( digits.HasValue )
                {
                    // Every numbered copy gets the same host number chlNum; their ids differ only
                    // by the step applied per copy in CalculateChannelObjectId.
                    for ( var index = 1; index <= channelRaw.Count; index++ )
                    {
                        resolvedChannels.Add(ResolveChannel(packageId, channelRaw, channelBase, packageDefinitionsModel, index, digits, chlNum));
                    }
                }
                else
                {
                    resolvedChannels.Add( ResolveChannel( packageId, channelRaw, channelBase, packageDefinitionsModel,
                        hostChannelNumber: chlNum ) );
                }

                // The next host channel number is the count of channels resolved so far plus one.
                // For example, if the first definition yields 3 numbered channels, the next
                // definition starts from host number 4.
                chlNum = resolvedChannels.Count + 1;
            }

            return resolvedChannels;
        }

        private IPackageChannelModel ResolveChannel(string packageId, RawDeviceDefinitionModel.Channel channelRaw, IChannelDefinition channelBase, PackageDefinitionsModel packageDefinitionsModel, 
            int? index = null, int? digits = null, int? hostChannelNumber = null)
        {
            var name = channelRaw.Name ?? channelBase.Name;
            // Turns the placeholder into a zero-padded one. With digits 2 the name "In {0}" gives
            // the sort key "In 03" for index 3, while Name becomes "In 3".
            var sortIndex = name.Replace("{0}", "{0:D" + ( digits ?? 1 ) + "}");
            var dataPoints = ResolveChannelDataPoints(packageId, channelRaw, channelBase, packageDefinitionsModel).ToArray();
            // An unnumbered channel is computed as copy 1, so its id is just the offset.
            var channelObjectId = CalculateChannelObjectId(channelRaw, dataPoints.Length, index ?? 1, hostChannelNumber);
            var dataPointObjectId = channelObjectId + 1;

            // Data point ids follow the channel id consecutively, so a channel id of 4 with three
            // data points gives 5, 6 and 7.
            dataPoints.ForEach(dp => dp.ObjectId = dataPointObjectId++);

            // Without an index, the raw name serves as both Name and SortIndex, and Index is -1.
            return new PackageChannelModel
            {
                PackageId = packageId ?? DefaultChannel.PackageId,
                Enabled = channelRaw.Enable ?? DefaultChannel.Enabled,
                ObvobexHint = channelRaw.ObvobexHint,
                LogicalNameTemplate = name,
                Name = index.HasValue ? string.Format( name, index ) : name,
                SortIndex = index.HasValue ? string.Format(sortIndex, index) : name,
                TypeUrn = channelRaw.TypeUrn,
                Visible = channelRaw.Visible ?? DefaultChannel.Visible,
                DataPoints = dataPoints,
                ParameterDictionary = new Dictionary<string, IPackageParameterModelBase>(),
                FieldHandlerName = channelRaw.FieldHandlerName,
                FieldType = channelRaw.FieldType,
                Index = index ?? -1,
                ObjectId = channelObjectId
            };
        }

        private int CalculateChannelObjectId(RawDeviceDefinitionModel.Channel channelRaw, int dataPointCount, int channelNumber, int? hostChannelNumber = null)
        {
            // With a host number, the id is StartId (or the host number) plus IdIntervalOffset
            // (default 1) for each preceding copy. Host 4 with no overrides gives 4, 5, 6 for
            // copies 1 to 3; StartId 100 with interval 10 gives 100, 110, 120.
            if ( hostChannelNumber.HasValue )
            {
                var chOffset = channelRaw.StartId ?? hostChannelNumber.Value;
                var chInterval = channelRaw.IdIntervalOffset ?? 1;
                var chNum = channelNumber - 1;

                return chOffset + chInterval * chNum;
            }
            else
            {
                // Here the step is IdIntervalOffset only when it exceeds the data point count.
                // Otherwise the step is the count, plus one from the second copy on. Three data
                // points and no overrides give ids 1, 5, 9.
                var chOffset = channelRaw.StartId ?? 1;
                var chInterval = channelRaw.IdIntervalOffset ?? 0;
                var dpCount = dataPointCount;
                var chActualInterval = chInterval > 0 && chInterval > dpCount
                    ? chInterval
                    : dpCount + (channelNumber > 1 ? 1 : 0);
                var chNum = channelNumber - 1;

                return chOffset + chActualInterval * chNum;
            }
        }

        private IEnumerable<PackageChannelModel.DataPoint> ResolveChannelDataPoints(string packageId, RawDeviceDefinitionModel.Channel channelRaw, IChannelDefinition channelBase, PackageDefinitionsModel packageDefinitionsModel)
        {
            IList<PackageChannelModel.DataPoint> result = new List<PackageChannelModel.DataPoint>();
            var deviceChannelDataPoints = channelRaw.DataPoints;
            var definitionChannelDataPoints = channelBase.DataPoints;
            var definitionDataPoints = packageDefinitionsModel.DataPoints;

            // Output follows the channel definition's data point order, one entry per definition
            // entry. Device data points whose index matches no definition entry are ignored.
            definitionChannelDataPoints.ForEach(definitionChannelDataPoint =>
            {
                // Device overrides are matched by index; SingleOrDefault throws
                // InvalidOperationException if two device data points share that index.
                var deviceChannelDataPoint = deviceChannelDataPoints.SingleOrDefault( dp => dp.Index == definitionChannelDataPoint.Index ) ??
                                             DefaultDeviceDataPoint;
                // A missing URN on the channel definition's data point is matched as the empty
                // string. Duplicate URNs in the package list also make SingleOrDefault throw.
                var definitionDataPoint = definitionDataPoints.SingleOrDefault( dp => dp.Urn == ( definitionChannelDataPoint.Urn ?? string.Empty ) ) ??
                                          DefaultDefinitionDataPoint;
                result.Add(ResolveChannelDataPoint(packageId, definitionChannelDataPoint.Index, deviceChannelDataPoint, definitionChannelDataPoint, definitionDataPoint, channelRaw));
            } );

            return result;
        }

        private PackageChannelModel.DataPoint ResolveChannelDataPoint(string packageId, int index, RawDeviceDefinitionModel.DataPoint deviceChannelDataPoint, IChannelDataPointDefinition definitionChannelDataPoint,
                                                                      IDataPointDefinition definitionDataPoint, RawDeviceDefinitionModel.Channel channelRaw)
        {
            // EventAlways is true only for a ValueEvent of "always", compared case-insensitively.
            var eventAlways = deviceChannelDataPoint.ValueEvent != null && deviceChannelDataPoint.ValueEvent.Equals( "always", StringComparison.OrdinalIgnoreCase );

            // LogicalNameTemplate falls back only on null, so an empty device name is kept there,
            // while Name also skips blank or whitespace names. Description prefers the package
            // data point over the channel definition. Enabled and Visible fall back to the raw
            // channel's flags, then true. Read, Write and Eventing fall back to the definition's
            // letters via ToBool.
            var result = new PackageChannelModel.DataPoint
            {
                PackageId = packageId,
                TypeUrn = definitionChannelDataPoint.Urn ?? definitionDataPoint.Urn ?? DefaultChannelDataPoint.TypeUrn,
                LogicalNameTemplate = ( deviceChannelDataPoint.Name ?? definitionChannelDataPoint.Name ?? DefaultChannelDataPoint.Name ) + "-{0}",
                Name = !string.IsNullOrWhiteSpace( deviceChannelDataPoint.Name ) ? deviceChannelDataPoint.Name : !string.IsNullOrWhiteSpace(definitionChannelDataPoint.Name) ? definitionChannelDataPoint.Name : DefaultChannelDataPoint.Name,
                Description = deviceChannelDataPoint.Description ?? definitionDataPoint.Description ?? definitionChannelDataPoint.Description ?? DefaultChannelDataPoint.Description,
                ObvobexHint = deviceChannelDataPoint.ObvobexHint ?? DefaultChannelDataPoint.ObvobexHint,
                Enabled = deviceChannelDataPoint.Enable ?? channelRaw.Enable ?? DefaultChannelDataPoint.Enabled,

                Visible = deviceChannelDataPoint.Visible ?? channelRaw.Visible ?? DefaultChannelDataPoint.Visible,
                Read = deviceChannelDataPoint.ReadAccess ?? ToBool( definitionChannelDataPoint.Read ),
                Write = deviceChannelDataPoint.WriteAccess ?? ToBool( definitionChannelDataPoint.Write ),
                Eventing = deviceChannelDataPoint.Eventing ?? ToBool( definitionChannelDataPoint.Event ),
                CachedValueTimeout = deviceChannelDataPoint.CachedValueTimeout ?? DefaultChannelDataPoint.CachedValueTimeout,
                ValueEvent = deviceChannelDataPoint.ValueEvent ?? DefaultChannelDataPoint.ValueEvent,
                EventAlways = eventAlways,
                DefaultValueInit = deviceChannelDataPoint.DefaultValueInit ?? DefaultChannelDataPoint.DefaultValueInit,
                DefaultValue = deviceChannelDataPoint.DefaultValue ?? DefaultChannelDataPoint.DefaultValue,
                Value = definitionDataPoint.Value == null
                    ? DefaultChannelDataPoint.Value
                    : new PackageChannelModel.ValueDefinition(definitionDataPoint.Value.Urn, definitionDataPoint.Value.Name, definitionDataPoint.Value.Description),
                Subtype = definitionDataPoint.Subtype == null
                    ? DefaultChannelDataPoint.Subtype
                    : new PackageChannelModel.SubtypeDefinition(
                        definitionDataPoint.Subtype.Urn,
                        definitionDataPoint.Subtype.Name,
                        definitionDataPoint.Subtype.Description),
                Index = index
            };

            return result;
        }
    }
}
