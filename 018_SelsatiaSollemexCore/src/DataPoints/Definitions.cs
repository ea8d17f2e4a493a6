/*
 * Holds data point definitions in four dictionaries keyed by URN: channel templates, data point
 * types, subtypes and value types. Filling happens only through the internal Add methods, with the
 * nested factories reading data points, subtypes and values from XML elements; apart from
 * ReplaceChannel, the public members only read. Adding a data point, subtype or value whose URN is
 * already present is ignored, so the first entry wins, while AddChannel throws on a duplicate.
 * Getters index the dictionaries directly, so a missing URN throws KeyNotFoundException; check
 * with the Contains methods first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Interfaces.DataPoints;

namespace Selsatia.Sollemex.Core.DataPoints
{
    public class Definitions : IDefinitions
    {
        public const string DataPointTypeBinaryUrn = "de.selsatia.schema.datapoints.Binary";
        public const string ValueTypeBinaryUrn = "de.selsatia.schema.valuetypes.Binary";

        private readonly IDictionary<string, ChannelTemplate> channels = new Dictionary<string, ChannelTemplate>();
        private readonly IDictionary<string, DataPoint> dataPoints = new Dictionary<string, DataPoint>();
        private readonly IDictionary<string, Subtype> subtypes = new Dictionary<string, Subtype>();

        private readonly IDictionary<string, Value> valueTypes = new Dictionary<string, Value>();

        /// <summary>
        /// The Values views reflect later additions, and adding while a caller enumerates one makes
        /// that enumeration throw.
        /// </summary>
        public IEnumerable<ChannelTemplate> Channels
        {
            get { return channels.Values; }
        }

        public bool ContainsChannel(string typeUrn)
        {
            return channels.ContainsKey(typeUrn);
        }

        public bool ContainsSubtype(string subtypeUrn)
        {
            return subtypes.ContainsKey(subtypeUrn);
        }

        public bool ContainsValue(string urn)
        {
            return valueTypes.ContainsKey(urn);
        }

        public ChannelTemplate GetChannelTemplate(string typeUrn)
        {
            return channels[typeUrn];
        }

        public DataPoint GetDataPoint(string urn)
        {
            return dataPoints[urn];
        }

        /// <summary>
        /// Resolves the data point type a template refers to through its TypeUrn; a null TypeUrn
        /// makes the dictionary lookup throw ArgumentNullException.
        /// </summary>
        public DataPoint GetDataPoint(DataPointTemplate dataPoint)
        {
            return GetDataPoint(dataPoint.TypeUrn);
        }

        public IEnumerable<DataPoint> GetDataPointCollection()
        {
            return dataPoints.Values;
        }

        public IEnumerable<Subtype> GetSubTypeCollection()
        {
            return subtypes.Values;
        }

        public Value GetValueType(string urn)
        {
            return valueTypes[urn];
        }

        /// <summary>
        /// Follows a data point's ValueTypeUrn to its value type.
        /// </summary>
        public Value GetValueType(DataPoint dataPoint)
        {
            return GetValueType(dataPoint.ValueTypeUrn);
        }

        public IEnumerable<Value> GetValueTypeCollection()
        {
            return valueTypes.Values;
        }

        /// <summary>
        /// Unlike AddChannel, this inserts or overwrites, keyed by the template's own Urn.
        /// </summary>
        public void ReplaceChannel(ChannelTemplate channelTemplate)
        {
            channels[channelTemplate.Urn] = channelTemplate;
        }

        /// <summary>
        /// Null and empty both mean there is no parent; any other string counts as one.
        /// </summary>
        internal static bool HasParentChannel(string baseTypeUrn)
        {
            return !string.IsNullOrEmpty(baseTypeUrn);
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException when the URN is already registered, and
        /// ArgumentNullException for a null Urn.
        /// </summary>
        internal void AddChannel(ChannelTemplate channel)
        {
            channels.Add(channel.Urn, channel);
        }

        /// <summary>
        /// Keeps the existing entry for a duplicate URN without error; AddSubtype and AddValue
        /// follow the same rule.
        /// </summary>
        internal void AddDataPoint(DataPoint dataPoint)
        {
            if (ContainsDataPoint(dataPoint.Urn))
            {
                return;
            }
            dataPoints.Add(dataPoint.Urn, dataPoint);
        }

        internal void AddSubtype(Subtype subtype)
        {
            if (ContainsSubtype(subtype.Urn))
            {
                return;
            }
            subtypes.Add(subtype.Urn, subtype);
        }

        internal void AddValue(Value value)
        {
            if (ContainsValue(value.Urn))
            {
                return;
            }
            valueTypes.Add(value.Urn, value);
        }

        internal bool ContainsDataPoint(string urn)
        {
            return dataPoints.ContainsKey(urn);
        }

        #region Nested type: ChannelTemplate

        public class ChannelTemplate
        {
            /// <summary>
            /// Keyed by each template's Index, so one channel holds at most one template per index.
            /// </summary>
            private readonly IDictionary<int, DataPointTemplate> dataPoints = new Dictionary<int, DataPointTemplate>();

            public string BaseTypeUrn { get; internal set; }
            public IEnumerable<DataPointTemplate> DataPoints
            {
                get { return dataPoints.Values; }
            }
            public int DefaultReadIndex { get; internal set; }
            public int DefaultWriteIndex { get; internal set; }
            public string EntityName { get; internal set; }
            public string Urn { get; internal set; }

            /// <summary>
            /// Throws KeyNotFoundException for an index with no template; ContainsDataPoint checks
            /// first.
            /// </summary>
            public DataPointTemplate this[int dataPointIndex]
            {
                get { return dataPoints[dataPointIndex]; }
            }

            public bool ContainsDataPoint(int index)
            {
                return dataPoints.ContainsKey(index);
            }

            /// <summary>
            /// MemberwiseClone copies field references, so the copy shares the dataPoints
            /// dictionary and its template objects with the original. A template added to either
            /// one shows up in both.
            /// </summary>
            public ChannelTemplate DeepCopy()
            {
                ChannelTemplate clone = (ChannelTemplate) MemberwiseClone();

                return clone;
            }

            /// <summary>
            /// Returns false and keeps the existing template when the index is taken, and true
            /// after adding.
            /// </summary>
            internal bool AddDataPoint(DataPointTemplate dataPointTemplate)
            {
                if (dataPoints.ContainsKey(dataPointTemplate.Index))
                {
                    return false;
                }
                dataPoints.Add(dataPointTemplate.Index, dataPointTemplate);
                return true;
            }
        }

        #endregion

        #region Nested type: DataPoint

        public class DataPoint
        {
            public string Description { get; internal set; }
            public string Urn { get; internal set; }
            public string ValueSubtypeUrn { get; internal set; }
            public string ValueTypeUrn { get; internal set; }

            #region Nested type: DataPointFactory

            internal static class DataPointFactory
            {
                /// <summary>
                /// Each property is read from the child element of that name; the explicit string
                /// cast of a missing element yields null instead of throwing.
                /// </summary>
                internal static DataPoint Create(XElement dataPointXml)
                {
                    return new DataPoint
                    {
                        Urn = (string)dataPointXml.Element("urn"),
                        Description = (string)dataPointXml.Element("description"),
                        ValueTypeUrn = (string)dataPointXml.Element("valueTypeUrn"),
                        ValueSubtypeUrn = (string)dataPointXml.Element("subtypeUrn"),
                    };
                }
            }

            #endregion
        }

        #endregion

        #region Nested type: DataPointTemplate

        /// <summary>
        /// Describes one data point slot of a channel; its string fields stay null until set, which
        /// both merge methods below rely on.
        /// </summary>
        public class DataPointTemplate
        {
            public string Event { get; internal set; }
            public int Index { get; internal set; }
            public string Mandatory { get; internal set; }
            public string Name { get; internal set; }
            public string Read { get; internal set; }
            public string TypeUrn { get; internal set; }
            public string Write { get; internal set; }

            /// <summary>
            /// Fills only the fields that are null or empty here with the base template's values,
            /// so values already set on this template win; Index is never copied. Example: Name ""
            /// with base Name "Status" becomes "Status", while Name "On" stays "On".
            /// </summary>
            internal void AddInformationFrom(DataPointTemplate baseDataPointTemplate)
            {
                if (string.IsNullOrEmpty(Event))
                {
                    Event = baseDataPointTemplate.Event;
                }

                if (string.IsNullOrEmpty(Mandatory))
                {
                    Mandatory = baseDataPointTemplate.Mandatory;
                }

                if (string.IsNullOrEmpty(Name))
                {
                    Name = baseDataPointTemplate.Name;
                }

                if (string.IsNullOrEmpty(Read))
                {
                    Read = baseDataPointTemplate.Read;
                }

                if (string.IsNullOrEmpty(TypeUrn))
                {
                    TypeUrn = baseDataPointTemplate.TypeUrn;
                }

                if (string.IsNullOrEmpty(Write))
                {
                    Write = baseDataPointTemplate.Write;
                }
            }

            /// <summary>
            /// Works in the other direction: every non-null field of the argument replaces this
            /// template's value, and an empty string counts as set, so "" overwrites here. Index is
            /// left unchanged.
            /// </summary>
            internal void OverwriteValues(DataPointTemplate dataPoint)
            {
                if (dataPoint.Event != null)
                {
                    Event = dataPoint.Event;
                }

                if (dataPoint.Mandatory != null)
                {
                    Mandatory = dataPoint.Mandatory;
                }

                if (dataPoint.Name != null)
                {
                    Name = dataPoint.Name;
                }

                if (dataPoint.Read != null)
                {
                    Read = dataPoint.Read;
                }

                if (dataPoint.TypeUrn != null)
                {
                    TypeUrn = dataPoint.TypeUrn;
                }

                if (dataPoint.Write != null)
                {
                    Write = dataPoint.Write;
                }
            }
        }

        #endregion

        #region Nested type: DefinitionsException

        public class DefinitionsException : Exception
        {
            public DefinitionsException(string message) : base(message)
            {
            }
        }

        #endregion

        #region Nested type: Subtype

        public class Subtype
        {
            public string Description { get; internal set; }
            public string Urn { get; internal set; }

            #region Nested type: SubtypeFactory

            internal static class SubtypeFactory
            {
                internal static Subtype Create(XElement valueXml)
                {
                    return new Subtype
                    {
                        Urn = (string)valueXml.Element("urn"),
                        Description = (string)valueXml.Element("description")
                    };
                }
            }

            #endregion
        }

        #endregion

        #region Nested type: Value

        public class Value
        {
            public string Description { get; internal set; }
            public string Urn { get; internal set; }
            public string ValueType { get; internal set; }

            #region Nested type: ValueFactory

            internal static class ValueFactory
            {
                /// <summary>
                /// Reads urn, valueType and description with the same null-tolerant casts as the
                /// other factories.
                /// </summary>
                internal static Value Create(XElement valueXml)
                {
                    Value value = new Value
                    {
                        Urn = (string)valueXml.Element("urn"),
                        ValueType = (string)valueXml.Element("valueType"),
                        Description = (string)valueXml.Element("description")
                    };

                    return value;
                }
            }

            #endregion
        }

        #endregion
    }
}
