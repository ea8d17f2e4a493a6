/*
 * Turns data point models from the configuration service into logic-module DataPoint objects. The
 * port type comes from two static URN tables, looked up first by data point type URN and then by
 * value type URN. Access rights come from the operation flags, and the new data point's URN comes
 * from the injected addressing scheme. Limits, unit, format and similar values are added as
 * metadata strings unless they are empty. The object-based Create overload handles only the
 * "datapoint" type and forwards to the typed overload.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Sollemex.LogicModule.Editor.Exceptions;
using LogicModule.ObjectModel.TypeSystem;

#endregion

namespace Sollemex.LogicModule.Editor.Models
{
    public class DataPointFactory : IDataPointFactory
    {
        /// <summary>
        /// Maps data point type URNs to port type names. It also covers Bool, Switch, UpDown,
        /// Percent and Temperature, which have no entry in ValueTypeMappings.
        /// </summary>
        private static readonly Dictionary<string, string> DataPointTypeMappings =
            new Dictionary<string, string>
            {
                { "de.selsatia.schema.datapoints.Binary", "BINARY" },
                { "de.selsatia.schema.datapoints.Float", "FLOAT" },
                { "de.selsatia.schema.datapoints.Integer", "INTEGER" },
                { "de.selsatia.schema.datapoints.Byte", "BYTE" },
                { "de.selsatia.schema.datapoints.Word", "WORD" },
                { "de.selsatia.schema.datapoints.DWord", "DWORD" },
                { "de.selsatia.schema.datapoints.QWord", "QWORD" },
                { "de.selsatia.schema.datapoints.Int64", "INT64" },
                { "de.selsatia.schema.datapoints.String", "STRING" },
                { "de.selsatia.schema.datapoints.Date", "DATE" },
                { "de.selsatia.schema.datapoints.Time", "TIME" },
                { "de.selsatia.schema.datapoints.DateTime", "DATETIME" },
                { "de.selsatia.schema.datapoints.TimeSpan", "TIMESPAN" },
                { "de.selsatia.schema.datapoints.Bool", "BOOL" },
                { "de.selsatia.schema.datapoints.Switch", "SWITCH" },
                { "de.selsatia.schema.datapoints.UpDown", "UPDOWN" },
                { "de.selsatia.schema.datapoints.Percent", "PERCENT" },
                { "de.selsatia.schema.datapoints.Temperature", "TEMPERATURE" }
            };

        private readonly IEntityAddressingScheme dataPointUrnService;

        public DataPointFactory(IEntityAddressingScheme dataPointUrnService)
        {
            this.dataPointUrnService = dataPointUrnService;
        }

        /// <summary>
        /// Fallback table keyed by value type URN, consulted only when the data point type URN has
        /// no entry.
        /// </summary>
        private static readonly Dictionary<string, string> ValueTypeMappings =
            new Dictionary<string, string>
            {
                { "de.selsatia.schema.valuetypes.Binary", "BINARY" },
                { "de.selsatia.schema.valuetypes.Float", "FLOAT" },
                { "de.selsatia.schema.valuetypes.Integer", "INTEGER" },
                { "de.selsatia.schema.valuetypes.Byte", "BYTE" },
                { "de.selsatia.schema.valuetypes.Word", "WORD" },
                { "de.selsatia.schema.valuetypes.DWord", "DWORD" },
                { "de.selsatia.schema.valuetypes.QWord", "QWORD" },
                { "de.selsatia.schema.valuetypes.Int64", "INT64" },
                { "de.selsatia.schema.valuetypes.String", "STRING" },
                { "de.selsatia.schema.valuetypes.Date", "DATE" },
                { "de.selsatia.schema.valuetypes.Time", "TIME" },
                { "de.selsatia.schema.valuetypes.DateTime", "DATETIME" },
                { "de.selsatia.schema.valuetypes.TimeSpan", "TIMESPAN" }
            };

        public static string GetPortType(string dataPointTypeUrn, string valueTypeUrn)
        {
            // A match on the data point type wins even when the value type would give a different
            // port type. For example, an unmapped data point URN together with
            // de.selsatia.schema.valuetypes.Float yields FLOAT. The keys are case-sensitive, and a
            // null URN reaching TryGetValue throws ArgumentNullException instead of the custom
            // exception.
            if (!DataPointTypeMappings.TryGetValue(dataPointTypeUrn, out var portTypeString) &&
                !ValueTypeMappings.TryGetValue(valueTypeUrn, out portTypeString))
            {
                // Reached only when neither table knows its URN.
                throw new UnknownValueTypeException(dataPointTypeUrn, valueTypeUrn);
            }

            return portTypeString;
        }

        public object Create(Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject entityModel, string type)
        {
            if (entityModel == null)
            {
                throw new ArgumentNullException(nameof(entityModel));
            }

            // Any type string other than exactly "datapoint", null included, ends in
            // NotSupportedException.
            switch (type)
            {
                case "datapoint":
                    // The cast throws InvalidCastException if the entity does not implement
                    // IDataPointModel.
                    return Create((IDataPointModel)entityModel);
                default:
                    throw new NotSupportedException(
                        string.Format(CultureInfo.InvariantCulture, "The linkage of '{0}' is not supported", entityModel.GetType()));
            }
        }

        public global::LogicModule.ObjectModel.TypeSystem.DataPoint Create(IDataPointModel dataPointInfo)
        {
            if (dataPointInfo == null)
            {
                throw new ArgumentNullException(nameof(dataPointInfo));
            }

            // The port type is resolved first, so an unknown type fails before any data point is
            // built.
            var portTypeString = GetPortType(dataPointInfo.Urn, dataPointInfo.ValueTypeUrn);
            var dataPointAccessType = GetDataPointAccessType(dataPointInfo.OperationFlags);
            var dataPoint = new global::LogicModule.ObjectModel.TypeSystem.DataPoint(dataPointUrnService.GetUrn(dataPointInfo), portTypeString, dataPointAccessType);
            // Min and Max are converted with the invariant culture so the stored metadata does not
            // depend on the user's locale.
            AddMetadate(dataPoint.Metadata, "MinValue", Selsatia.Sollemex.Universal.TypeConversion.ConvertToString(dataPointInfo.Min, CultureInfo.InvariantCulture));
            AddMetadate(dataPoint.Metadata, "MaxValue", Selsatia.Sollemex.Universal.TypeConversion.ConvertToString(dataPointInfo.Max, CultureInfo.InvariantCulture));
            // XmlConvert gives culture-independent text for MaxLen.
            AddMetadate(dataPoint.Metadata, "MaxLength", XmlConvert.ToString(dataPointInfo.MaxLen));
            AddMetadate(dataPoint.Metadata, "Unit", dataPointInfo.Unit);
            AddMetadate(dataPoint.Metadata, "Resolution", dataPointInfo.Resolution);
            AddMetadate(dataPoint.Metadata, "Format", dataPointInfo.Format);
            // Every created data point gets ReadOnStart set to "false".
            AddMetadate(dataPoint.Metadata, "ReadOnStart", "false");
            return dataPoint;
        }

        private static DataPointAccess GetDataPointAccessType(IOperationFlags flags)
        {
            // Starts with no access bits and ORs in one bit per set flag; for example, Read and
            // Write both true gives Read | Write, and all flags false leaves the zero value.
            var dataPointAccess = (DataPointAccess)0;
            if (flags.Event)
            {
                dataPointAccess = dataPointAccess | DataPointAccess.Event;
            }

            if (flags.Read)
            {
                dataPointAccess = dataPointAccess | DataPointAccess.Read;
            }

            if (flags.Write)
            {
                dataPointAccess = dataPointAccess | DataPointAccess.Write;
            }

            return dataPointAccess;
        }

        private static void AddMetadate(IDictionary<string, string> metatdata, string key, string value)
        {
            // Null or empty values are skipped, so the key stays absent rather than holding an
            // empty string; a non-empty value overwrites any existing entry for the key.
            if (string.IsNullOrEmpty(value))
            {
                return;
            }

            metatdata[key] = value;
        }
    }
}
