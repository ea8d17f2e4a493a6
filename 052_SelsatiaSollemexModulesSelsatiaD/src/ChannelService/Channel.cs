/*
 * Builds the logical devices of one catalog item, and the channels and data points under each,
 * from a device description file opened through a reader factory. The first call to GetChannels or
 * GetLogicalDevices reads the file and fills two shared collections, and later calls reuse them
 * until Reset empties them. ChannelFactory expands each channel instance into Count channels when
 * the definitions know its type. DataPointFactory fills each channel's data points from the
 * template, first from definitions and then overwritten from the device description, and then adds
 * count-based points. The nested Channel and DataPoint types hold the result.
 */
using System.Collections.Generic;
using System.Linq;

using DeviceDescriptionReader;

using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.DataPoints.Definitions;
using Selsatia.Sollemex.Core.DataPoints.Interfaces;
using Selsatia.Sollemex.Modules.SelsatiaDevice.ChannelService.Interface;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.DeviceDescription;
using Selsatia.Sollemex.Universal.Extensions;

using DataPointDefinition = Selsatia.Sollemex.Core.DataPoints.Definitions.DataPoint;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.ChannelService
{
    public class DeviceChannelService : IDeviceChannelService
    {
        private readonly IList<LogicalDevice> logicalDevices;
        /// <summary>
        /// Keyed by the same LogicalDevice objects that are stored in logicalDevices; both are
        /// filled together in a single pass of InitializeLogicalDevices.
        /// </summary>
        private readonly IDictionary<LogicalDevice, IEnumerable<Channel>> channels;
        private readonly IDeviceDescriptionReaderFactory deviceDescriptionReaderFactory;
        private readonly IDeviceCatalogItemModel catalogItem;
        private readonly IDefinitions definitions;

        public DeviceChannelService(
            IDefinitions definitions,
            IDeviceDescriptionReaderFactory deviceDescriptionReaderFactory,
            IDeviceCatalogItemModel catalogItem,
            IList<LogicalDevice> logicalDevices = null,
            IDictionary<LogicalDevice, IEnumerable<Channel>> channels = null)
        {
            this.deviceDescriptionReaderFactory = deviceDescriptionReaderFactory;
            this.catalogItem = catalogItem;
            this.definitions = definitions;
            // Collections passed in here are used as they are, so if both already hold entries the
            // description file is never read.
            this.logicalDevices = logicalDevices ?? new List<LogicalDevice>();
            this.channels = channels ?? new Dictionary<LogicalDevice, IEnumerable<Channel>>();
        }

        public IDefinitions Definitions
        {
            get { return definitions; }
        }

        public IEnumerable<Channel> GetChannels(LogicalDevice logicalDevice)
        {
            // Initialization must run before the lookup; with the default dictionary, a device
            // that did not come from the description makes the indexer throw KeyNotFoundException.
            InitializeLogicalDevices();
            return channels[logicalDevice];
        }

        public IEnumerable<LogicalDevice> GetLogicalDevices()
        {
            InitializeLogicalDevices();
            return logicalDevices;
        }

        /// <summary>
        /// After both collections are cleared, the next GetChannels or GetLogicalDevices call reads
        /// the description file again.
        /// </summary>
        internal void Reset()
        {
            logicalDevices.Clear();
            channels.Clear();
        }

        private void InitializeLogicalDevices()
        {
            // The file is read again when either collection is empty, so the two are always
            // refilled together.
            if (logicalDevices.Any() == false || channels.Any() == false)
            {
                // The reader is disposed at the end of this block, so everything that reads from
                // it must run inside it; AddChannels forces the lazy factories before the block
                // ends.
                using (IDeviceDescriptionReader deviceDescriptionReader = deviceDescriptionReaderFactory.Create(catalogItem.Filepath))
                {
                    // Only LogicalDevice entries are kept, and any other device kinds the reader
                    // returns are skipped.
                    foreach (LogicalDevice logicalDevice in deviceDescriptionReader.GetDevices()
                        .Where(
                            d => d is LogicalDevice))
                    {
                        logicalDevices.Add(logicalDevice);

                        AddChannels(logicalDevice, deviceDescriptionReader);
                    }
                }
            }
        }

        private void AddChannels(LogicalDevice logicalDevice, IDeviceDescriptionReader deviceDescriptionReader)
        {
            List<Channel> channelsOfCurrentLogicalDevice = new List<Channel>();
            // The list is registered before it is filled; the dictionary holds this same list, so
            // channels added below show up through it.
            channels.Add(logicalDevice, channelsOfCurrentLogicalDevice);

            foreach (ChannelInstanceData deviceChannelInstance in deviceDescriptionReader.GetChannelInstanceDataCollection(logicalDevice))
            {
                // Create is an iterator that runs nothing by itself; Foreach enumerates it here
                // while the reader is still open.
                IEnumerable<Channel> result = ChannelFactory.Create(deviceChannelInstance, deviceDescriptionReader, definitions);
                result.Foreach(channelsOfCurrentLogicalDevice.Add);
            }
        }

        private static class ChannelFactory
        {
            public static IEnumerable<Channel> Create(ChannelInstanceData deviceChannelInstanceData, IDeviceDescriptionReader deviceDescriptionReader, IDefinitions definitions)
            {
                // Yields one channel per index from 0 to Count - 1, so a Count of zero or less
                // yields none; a type URN the definitions don't know also yields no channel.
                for (var i = 0; i < deviceChannelInstanceData.Count; i++)
                {
                    ChannelTemplate channelTemplate = definitions.GetChannelTemplate(deviceChannelInstanceData.TypeUrn);
                    if (channelTemplate != null)
                    {
                        // Name is the instance name used as a format string with a 1-based index,
                        // so "Out {0}" at i = 1 gives "Out 2". SortIndex appends i '1' characters
                        // to the raw name: "" at i = 0 and "11" at i = 2. Under ordinal ordering,
                        // channels with the same name then sort by index. ToList reads the data
                        // points now, while the reader is open.
                        var channel = new Channel
                                      {
                                          Name = string.Format(deviceChannelInstanceData.Name, i + 1),
                                          TypeUrn = deviceChannelInstanceData.TypeUrn,
                                          ObvobexHint = deviceChannelInstanceData.ObvobexHint,
                                          Enabled = deviceChannelInstanceData.Enabled,
                                          Visible = deviceChannelInstanceData.Visible,
                                          SortIndex = string.Format("{0}{1}", deviceChannelInstanceData.Name, new string('1', i)),
                                          DataPoints = DataPointFactory.Create(deviceChannelInstanceData, deviceDescriptionReader, channelTemplate, definitions).ToList()
                                      };
                        yield return channel;
                    }
                }
            }
        }

        private static class DataPointFactory
        {
            public static IEnumerable<DataPoint> Create(ChannelInstanceData channelInstanceData, IDeviceDescriptionReader deviceDescriptionReader, ChannelTemplate channelTemplate, IDefinitions definitions1)
            {
                // Template points come first, in template order; each gets definition data and is
                // then overwritten where the description has an instance at the template's Index.
                foreach (DataPointTemplate dataPointTemplate in channelTemplate.DataPoints)
                {
                    var point = new DataPoint { Urn = dataPointTemplate.TypeUrn };

                    InitDataPointFromDefinitionsInformation(point, dataPointTemplate, definitions1);
                    OverwriteDataPointInformationFromDeviceDescription(point, channelInstanceData, dataPointTemplate, deviceDescriptionReader, definitions1);

                    yield return point;
                }

                // Count-based points are appended after the template points, and each instance is
                // expanded Count times with a 1-based formatted name. Only instance data is
                // applied, so Urn, ValueTypeUrn and ValueSubtypeUrn stay null, and Read, Write and
                // Eventing stay false unless the instance supplies them.
                if (channelInstanceData.HasCountBasedDataPoints)
                {
                    foreach (DataPointInstanceData dataPointInstanceData in deviceDescriptionReader.GetDataPointInstanceDataCollection(channelInstanceData))
                    {
                        for (var i = 0; i < dataPointInstanceData.Count; i++)
                        {
                            var point = new DataPoint { Name = string.Format(dataPointInstanceData.Name, i + 1) };
                            point.AddInformationFrom(dataPointInstanceData);

                            yield return point;
                        }
                    }
                }
            }

            private static void InitDataPointFromDefinitionsInformation(DataPoint point, DataPointTemplate dataPointTemplate, IDefinitions definitions1)
            {
                DataPointDefinition definitionsDataPointDefinition = definitions1.GetDataPoint(dataPointTemplate);

                point.AddInformationFrom(dataPointTemplate, definitionsDataPointDefinition, definitions1.GetValueType(definitionsDataPointDefinition));
            }

            private static void OverwriteDataPointInformationFromDeviceDescription(DataPoint point, ChannelInstanceData channelInstanceData, DataPointTemplate dataPointTemplate, IDeviceDescriptionReader deviceDescriptionReader, IDefinitions definitions1)
            {
                // A null result means the description has no entry at this index, and the point
                // keeps the values taken from definitions alone.
                DataPointInstanceData dataPointInstanceData = deviceDescriptionReader.GetDataPointInstanceDataByIndex(channelInstanceData, dataPointTemplate.Index);
                if (dataPointInstanceData != null)
                {
                    DataPointDefinition definitionsDataPointDefinition = definitions1.GetDataPoint(dataPointTemplate);
                    // The four-argument overload applies the template and definitions again, then
                    // the instance data, and then resolves Name and Description so that a
                    // non-empty instance value wins.
                    point.AddInformationFrom(dataPointInstanceData, dataPointTemplate, definitionsDataPointDefinition, definitions1.GetValueType(definitionsDataPointDefinition));
                }
            }
        }

        public class Channel
        {
            public string Name { get; internal set; }

            public string TypeUrn { get; internal set; }

            public IEnumerable<DataPoint> DataPoints { get; internal set; }

            public string ObvobexHint { get; internal set; }

            public bool Enabled { get; internal set; }

            public bool Visible { get; internal set; }

            /// <summary>
            /// Unlike the other members, this setter is public, so code outside the assembly can
            /// change the sort key.
            /// </summary>
            public string SortIndex { get; set; }
        }

        public class DataPoint
        {
            public string Name { get; internal set; }

            public string Urn { get; internal set; }

            public string ObvobexHint { get; internal set; }

            public string DefaultValueInit { get; private set; }

            public string DefaultValue { get; private set; }

            public string ValueEvent { get; private set; }

            /// <summary>
            /// Stays 0 when the description gives no timeout.
            /// </summary>
            public int CachedValueTimeout { get; private set; }

            public bool Eventing { get; internal set; }

            public bool Write { get; internal set; }

            public bool Read { get; internal set; }

            public string ValueTypeUrn { get; private set; }

            public bool Visible { get; private set; }

            public bool Enabled { get; private set; }

            public string ValueSubtypeUrn { get; private set; }

            public string Description { get; private set; }

            public bool EventAlways { get; private set; }

            /// <summary>
            /// The order matters. The instance overload sets Description from instance data alone,
            /// and the template overload sets Name from the template alone, so both are resolved
            /// again at the end. For example, an empty instance description with a definition
            /// description of "Temp" gives "Temp".
            /// </summary>
            internal void AddInformationFrom(DataPointInstanceData dataPointInstanceData, DataPointTemplate dataPointTemplate, DataPointDefinition dataPoint, Value value)
            {
                AddInformationFrom(dataPointTemplate, dataPoint, value);
                AddInformationFrom(dataPointInstanceData);

                Name = ValueResolver.From(dataPointInstanceData.Name, dataPointTemplate.Name);
                Description = ValueResolver.From(dataPointInstanceData.Description, dataPoint.Description);
            }

            internal void AddInformationFrom(DataPointInstanceData dataPointInstanceData)
            {
                // An absent instance description becomes "" and overwrites any description from
                // definitions.
                Description = ValueResolver.From(dataPointInstanceData.Description);
                // ObvobexHint, Enabled and Visible are always overwritten, while Read, Write and
                // Eventing change only when the instance supplies a value.
                ObvobexHint = dataPointInstanceData.ObvobexHint;
                Enabled = dataPointInstanceData.Enabled;
                Visible = dataPointInstanceData.Visible;
                OverwriteFlagIfDataAvailable(flag => Read = flag, dataPointInstanceData.ReadAccess);
                OverwriteFlagIfDataAvailable(flag => Write = flag, dataPointInstanceData.WriteAccess);
                OverwriteFlagIfDataAvailable(flag => Eventing = flag, dataPointInstanceData.Eventing);
                // XmlConvert parses XML integer syntax, so non-numeric text throws
                // FormatException; null or empty gives 0.
                CachedValueTimeout = !string.IsNullOrEmpty(dataPointInstanceData.CacheValueTimeOut) ? System.Xml.XmlConvert.ToInt32(dataPointInstanceData.CacheValueTimeOut) : 0;
                ValueEvent = dataPointInstanceData.ValueEvent;
                // True only for exactly "always", compared ordinally and case-sensitively.
                EventAlways = dataPointInstanceData.ValueEvent == "always";
                DefaultValueInit = dataPointInstanceData.DefaultValueInit;
                DefaultValue = dataPointInstanceData.DefaultValue;
            }

            internal void AddInformationFrom(DataPointTemplate dataPointTemplate, DataPointDefinition dataPoint, Value value)
            {
                Name = ValueResolver.From(dataPointTemplate.Name);
                Description = ValueResolver.From(dataPoint.Description);
                ValueTypeUrn = dataPoint.ValueTypeUrn;
                ValueSubtypeUrn = dataPoint.ValueSubtypeUrn;
                // "M" or "O" in any case gives true and anything else gives false; a null template
                // value throws from ToUpperInvariant.
                Read = ToBool(dataPointTemplate.Read);
                Write = ToBool(dataPointTemplate.Write);
                Eventing = ToBool(dataPointTemplate.Event);
            }

            /// <summary>
            /// Leaves a flag already set from the template untouched when the instance value is
            /// null.
            /// </summary>
            private static void OverwriteFlagIfDataAvailable(System.Action<bool> setValue, bool? sourceData)
            {
                if (sourceData.HasValue)
                {
                    setValue(sourceData.Value);
                }
            }

            private static bool ToBool(string dataPointTemplateData)
            {
                return dataPointTemplateData.ToUpperInvariant() == "M" || dataPointTemplateData.ToUpperInvariant() == "O";
            }

            internal class ValueResolver
            {
                public static string From(params string[] values)
                {
                    // Returns the first argument that is neither null nor empty, or "" if there is
                    // none; From(null, "", "x") gives "x", and whitespace counts as non-empty.
                    return values.FirstOrDefault(v => string.IsNullOrEmpty(v) == false) ?? string.Empty;
                }
            }
        }
    }
}
