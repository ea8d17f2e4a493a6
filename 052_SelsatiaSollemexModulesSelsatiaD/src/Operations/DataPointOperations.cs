/*
 * Turns package data point definitions into device data point models for a channel and fills them
 * in. CreateValidDataPointsOfChannel filters the channel's data points with
 * IsValidForConfigurationService and picks one of two paths by field type. KNX channels get models
 * from the data point producer, filled partly by copying properties by reflection, then given KNX
 * type info from the type mapper and a logical name from the validator. Other channels get models
 * from the injected factory, filled by SetDataPointValues, and stored with repository.Create. The
 * default KNX type info is fetched once per instance, on first need.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;
using log4net;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Operations
{
    /// <summary>
    /// Depends on the injected factory, producer, validator and type mapper; it keeps no per-call
    /// state beyond the cached default type info.
    /// </summary>
    public class DataPointOperations : IDataPointOperations
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(DataPointOperations));
        private readonly Func<IIdObject, IDeviceDataPointModel> createDeviceDataPointModel;
        private readonly IDataPointProducer dataPointProducer;
        private readonly IPropertyValidator nameValidator;
        private readonly IKnx2GdsTypeMapper knx2GdsTypeMapper;
        private readonly Lazy<IKnxDataPointTypeInfo> defaultKnxDataPointTypeInfo;

        public DataPointOperations(Func<IIdObject, IDeviceDataPointModel> createDeviceDataPointModel, IDataPointProducer dataPointProducer,
            IPropertyValidator nameValidator, IKnx2GdsTypeMapper knx2GdsTypeMapper)
        {
            this.createDeviceDataPointModel = createDeviceDataPointModel;
            this.dataPointProducer = dataPointProducer;
            this.nameValidator = nameValidator;
            this.knx2GdsTypeMapper = knx2GdsTypeMapper;
            // Lazy defers GetDefaultDatapointType until a KNX data point type cannot be resolved,
            // then caches the result for this instance; with the default Lazy mode the factory
            // runs once even under concurrent first access.
            defaultKnxDataPointTypeInfo = new Lazy<IKnxDataPointTypeInfo>(knx2GdsTypeMapper.GetDefaultDatapointType);
        }

        private static readonly QualifiedName DeviceDataPointsCollectionName = QualifiedName.DeviceDataPoints;

        /// <summary>
        /// Copies a package definition onto a device model, turning null strings into empty strings
        /// so the model never holds null URNs or names.
        /// </summary>
        public static void SetDataPointValues(IPackageDataPointModel dataPoint, IDeviceDataPointModel deviceDataPoint)
        {
            deviceDataPoint.CacheTimeout = dataPoint.CachedValueTimeout;
            deviceDataPoint.Enabled = dataPoint.Enabled;
            deviceDataPoint.EntityName = dataPoint.Name ?? string.Empty;
            // A null, empty or whitespace name falls back to the model's own id, so a nameless
            // data point still gets a non-blank logical name.
            deviceDataPoint.LogicalName = !string.IsNullOrWhiteSpace(dataPoint.Name) ? dataPoint.Name : deviceDataPoint.Id.Id;
            deviceDataPoint.OperationFlags.Read = dataPoint.Read;
            deviceDataPoint.OperationFlags.Write = dataPoint.Write;
            deviceDataPoint.OperationFlags.Event = dataPoint.Eventing;
            deviceDataPoint.Urn = dataPoint.TypeUrn ?? string.Empty;
            deviceDataPoint.Unit = string.Empty;
            deviceDataPoint.ValueSubtypeUrn = dataPoint.Subtype.Urn ?? string.Empty;
            deviceDataPoint.ValueTypeUrn = dataPoint.Value.Urn ?? string.Empty;
            deviceDataPoint.Visible = dataPoint.Visible;
            // An empty or null DefaultValueInit becomes the literal "none".
            deviceDataPoint.DefaultValueInit = !string.IsNullOrEmpty(dataPoint.DefaultValueInit) ? dataPoint.DefaultValueInit : "none";
            deviceDataPoint.EventAlways = dataPoint.EventAlways;
            deviceDataPoint.ObjectId = XmlConvert.ToString(dataPoint.ObjectId);
            deviceDataPoint.Index = dataPoint.Index;
            try
            {
                // The model's own Converter parses the default value with the invariant culture;
                // if it throws a format or cast error the DefaultValue stays unchanged, while any
                // other exception reaches the caller.
                deviceDataPoint.DefaultValue = deviceDataPoint.Converter(dataPoint.DefaultValue, CultureInfo.InvariantCulture);
            }
            catch (FormatException e)
            {
                Log.Debug("No relevant value found in definitions.xml.", e);
                // no relevant value found
            }
            catch (InvalidCastException e)
            {
                Log.Debug("No relevant value found in definitions.xml.", e);
                // no relevant value found
            }
        }

        /// <summary>
        /// Lazily filters, so the predicate runs each time the result is enumerated.
        /// </summary>
        public static IEnumerable<IPackageDataPointModel> ValidDataPointsOfChannel(IPackageChannelModel channel)
        {
            return channel.DataPoints.Where(IsValidForConfigurationService);
        }

        public void CreateValidDataPointsOfChannel(IChannelModel channelModel, IPackageChannelModel channel, IRepository repository)
        {
            // The comparison is exact and case-sensitive, so only "KNX" takes the KNX path; any
            // other value, including null, creates device data points.
            if (channel.FieldType == "KNX")
            {
                CreateKnxDataPoints(channelModel, channel, repository);
                return;
            }

            CreateDeviceDataPoints(channelModel, channel, repository);
        }

        /// <summary>
        /// Builds a new id under the parent's URI in the device data points collection and fills
        /// the model, but does not store it; the caller must pass it to the repository.
        /// </summary>
        public IDeviceDataPointModel CreateDataPoint(IPackageDataPointModel dataPoint, IIdObject parentId)
        {
            var objectId = IdObject.CreateNewId(parentId.UriString, DeviceDataPointsCollectionName);
            var physicalDataPoint = createDeviceDataPointModel(objectId);
            SetDataPointValues(dataPoint, physicalDataPoint);
            return physicalDataPoint;
        }

        /// <summary>
        /// Without a type URN, a data point is kept unless its hint is notused; with one, it is
        /// kept only if its subtype URN is not null and its hint is not Hide.
        /// </summary>
        private static bool IsValidForConfigurationService(IPackageDataPointModel dataPoint)
        {
            return string.IsNullOrEmpty(dataPoint.TypeUrn)
                ? dataPoint.ObvobexHint != ObvobexHintEnum.notused
                : (dataPoint.Subtype.Urn != null && dataPoint.ObvobexHint != ObvobexHintEnum.Hide);
        }

        private void CreateDeviceDataPoints(IChannelModel channelModel, IPackageChannelModel channel, IRepository repository)
        {
            foreach (var dataPoint in ValidDataPointsOfChannel(channel))
            {
                var physicalDataPoint = CreateDataPoint(dataPoint, channelModel.Id);
                repository.Create(physicalDataPoint);
            }
        }

        /// <summary>
        /// Data points for which the producer returns null are skipped. One name set is shared by
        /// all validator calls for this channel's data points.
        /// </summary>
        private void CreateKnxDataPoints(IChannelModel channelModel, IPackageChannelModel channel, IRepository repository)
        {
            var logicalTestNames = new HashSet<string>();
            foreach (var dataPoint in ValidDataPointsOfChannel(channel))
            {
                var knxDataPoint = dataPointProducer.CreateKnxDatapoint(channelModel, repository);
                if (knxDataPoint == null)
                {
                    continue;
                }

                // Reflection copy runs first, so the explicit assignments below overwrite any
                // same-named values it set.
                CopyDatapointProperties(dataPoint, knxDataPoint);
                knxDataPoint.EntityName = dataPoint.Name;
                knxDataPoint.OperationFlags.Read = dataPoint.Read;
                knxDataPoint.OperationFlags.Write = dataPoint.Write;
                knxDataPoint.OperationFlags.Event = dataPoint.Eventing;
                knxDataPoint.Urn = dataPoint.TypeUrn;
                knxDataPoint.ValueSubtypeUrn = dataPoint.Subtype.Urn ?? string.Empty;
                knxDataPoint.ValueTypeUrn = dataPoint.Value?.Urn ?? string.Empty;
                // KNX data points always event on every value, whatever the definition says.
                knxDataPoint.EventAlways = true;

                // Runs after the assignments above, so type info values such as Unit replace
                // anything the reflection copy wrote.
                UpdateKnxDataPointValues(knxDataPoint, dataPoint);

                // The template, or else the last dot segment of the type URN, is formatted with 1
                // as its argument. For example, a template "Switch{0}" gives "Switch1", which is
                // passed to the validator for uniqueness. With no template and no type URN, an
                // empty name is passed.
                var logicalName = nameValidator.CreateLogicalName(logicalTestNames, string.Format(dataPoint.LogicalNameTemplate ?? dataPoint.TypeUrn?.Split('.').Last() ?? string.Empty, 1));
                // When no name could be built from the template or type URN, the entity name is
                // used as the base instead and the failure is logged.
                if (logicalName != null)
                {
                    knxDataPoint.LogicalName = logicalName;
                }
                else
                {
                    knxDataPoint.LogicalName = nameValidator.CreateLogicalName(logicalTestNames, knxDataPoint.EntityName);
                    Log.Error($"Could not create logical name for '{dataPoint.Index}' of channel '{channel.Name}'.");
                }
            }
        }

        /// <summary>
        /// Only package data points of the KNX type carry a data point type, SaveValue and
        /// DefaultValueInit; others keep the values set so far and are logged as errors.
        /// </summary>
        private void UpdateKnxDataPointValues(IKnxDataPointModel knxDataPointModel, IPackageDataPointModel dataPoint)
        {
            if (dataPoint is IPackageKnxDataPointModel knxDataPoint)
            {
                UpdateKnxDataPointType(knxDataPointModel, knxDataPoint);
                knxDataPointModel.SaveValue = knxDataPoint.SaveValue;
                knxDataPointModel.DefaultValueInit = knxDataPoint.DefaultValueInit ?? "none";
            }
            else
            {
                Log.Error($"The persistence data point '{knxDataPointModel.Id.Id}' origin '{dataPoint.Index}' is not a valid KNX data point.");
            }
        }

        /// <summary>
        /// An unresolvable type still gets the default type info, so Min, Max, Unit and the other
        /// type fields are always set.
        /// </summary>
        private void UpdateKnxDataPointType(IKnxDataPointModel knxDataPointModel, IPackageKnxDataPointModel knxDataPoint)
        {
            if (TryGetKnxTypeInfo(knxDataPoint, out var knxDataPointTypeInfo))
            {
                UpdateKnxDataPointTypeValues(knxDataPointModel, knxDataPointTypeInfo);
            }
            else
            {
                UpdateKnxDataPointTypeValues(knxDataPointModel, defaultKnxDataPointTypeInfo.Value);
                Log.Warn($"The persistence data point '{knxDataPointModel.Id?.Id ?? knxDataPointModel.EntityName}' origin '{knxDataPoint.Index}' has no valid dpt value '{knxDataPoint.DataPointType}'.");
            }
        }

        private void UpdateKnxDataPointTypeValues(IKnxDataPointModel knxDataPointModel, IKnxDataPointTypeInfo knxDataPointTypeInfo)
        {
            knxDataPointModel.DataTypeKnx = knxDataPointTypeInfo.DataTypeKnx;
            // Joins type and name with one space, for example DataTypeKnx "A.B" and Name "N" give
            // "A.B N".
            knxDataPointModel.DataTypeKnxString = knxDataPointTypeInfo.DataTypeKnx + " " + knxDataPointTypeInfo.Name;
            knxDataPointModel.Min = knxDataPointTypeInfo.Min;
            knxDataPointModel.Max = knxDataPointTypeInfo.Max;
            knxDataPointModel.MaxLen = knxDataPointTypeInfo.MaxLen;
            knxDataPointModel.SizeInBit = knxDataPointTypeInfo.SizeInBit;
            knxDataPointModel.Unit = knxDataPointTypeInfo.Unit;
            knxDataPointModel.Format = knxDataPointTypeInfo.Format;
            knxDataPointModel.Resolution = knxDataPointTypeInfo.Resolution;
        }

        /// <summary>
        /// Tries up to three lookups in order: the value as given, then an "N.xx" form reduced to
        /// "N.x", then an "N.M" form with M padded to three digits.
        /// </summary>
        private bool TryGetKnxTypeInfo(IPackageKnxDataPointModel knxDataPoint, out IKnxDataPointTypeInfo knxDataPointTypeInfo)
        {
            var typeInfo = knx2GdsTypeMapper.GetDatapointTypeByKnxDpt(knxDataPoint.DataPointType);
            if (typeInfo != null)
            {
                knxDataPointTypeInfo = typeInfo;
                return true;
            }

            if (!string.IsNullOrWhiteSpace(knxDataPoint.DataPointType))
            {
                var parts = knxDataPoint.DataPointType.Split('.');
                // Matches two parts with an integer first part and a second part of only 'x' or
                // 'X' characters, for example "005.XX" gives "5.x" because parsing drops leading
                // zeros; an empty second part, as in "5.", also passes because All is true on an
                // empty sequence.
                if (parts is {Length: 2} && int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out var dpt) && parts[1].All(chr => chr.Equals('x') || chr.Equals('X')))
                {
                    var adjustedDataPointType = $"{dpt}.x";
                    if (adjustedDataPointType != null)
                    {
                        var adjustedTypeInfo = knx2GdsTypeMapper.GetDatapointTypeByKnxDpt(adjustedDataPointType);
                        if (adjustedTypeInfo != null)
                        {
                            knxDataPointTypeInfo = adjustedTypeInfo;
                            return true;
                        }
                    }
                }
            }

            if (!string.IsNullOrWhiteSpace(knxDataPoint.DataPointType))
            {
                var parts = knxDataPoint.DataPointType.Split('.');
                if (parts is {Length: 2} && int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out var dpt1) &&
                    int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out var dpt2))
                {
                    // For example "9.1" becomes "9.001" and "9.0010" becomes "9.010"; values with
                    // more than three significant digits keep them all.
                    var adjustedDataPointType = $"{dpt1}.{dpt2:D3}"; // with 3 digits instead of just only one!
                    if (adjustedDataPointType != null)
                    {
                        var adjustedTypeInfo = knx2GdsTypeMapper.GetDatapointTypeByKnxDpt(adjustedDataPointType);
                        if (adjustedTypeInfo != null)
                        {
                            knxDataPointTypeInfo = adjustedTypeInfo;
                            return true;
                        }
                    }
                }
            }

            // Reached when every lookup returned null or the type is null, blank or not in a
            // recognised form.
            knxDataPointTypeInfo = null;
            return false;
        }

        /// <summary>
        /// Matches properties of the runtime types by name and exact property type; source
        /// properties with null values and target properties without a setter are skipped, so the
        /// target keeps its existing value for those.
        /// </summary>
        private void CopyDatapointProperties(IPackageDataPointModel source, IKnxDataPointModel target)
        {
            var sourceProperties = source.GetType().GetProperties().ToArray();
            var targetProperties = target.GetType().GetProperties().ToArray();
            for (int i = 0; i < targetProperties.Length; i++)
            {
                var targetPropertyInfo = targetProperties[i];
                // SingleOrDefault throws InvalidOperationException if more than one source
                // property has the same name and type.
                var sourcePropertyInfo = sourceProperties.SingleOrDefault(sourcePropertyInfo => PropertiesAreEqual(sourcePropertyInfo, targetPropertyInfo));
                if (sourcePropertyInfo != null && sourcePropertyInfo.GetValue(source) != null && targetPropertyInfo.SetMethod != null)
                {
                    targetPropertyInfo.SetValue(target, sourcePropertyInfo.GetValue(source));
                }
            }
        }

        private bool PropertiesAreEqual(PropertyInfo sourcePropertyInfo, PropertyInfo targetPropertyInfo)
        {
            return sourcePropertyInfo.Name == targetPropertyInfo.Name && sourcePropertyInfo.PropertyType == targetPropertyInfo.PropertyType;
        }
    }
}
