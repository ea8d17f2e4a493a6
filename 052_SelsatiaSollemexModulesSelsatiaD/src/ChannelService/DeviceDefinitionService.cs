/*
 * Builds an in-memory model of a device's sub-devices, channels and data points by reading a
 * device description file and merging it with shared definition templates. Loading is lazy.
 * GetSubDevices and GetChannels(subDevice) call InitializeSubDevices, which opens a reader on the
 * catalog item's file path and records each sub-device. For each sub-device, ChannelFactory
 * expands its channel entries into Channel objects, and DataPointFactory fills in their data
 * points. Data point values are layered: template and definition values come first, then values
 * from the description override them. The other lookup methods read the dictionaries directly and
 * never trigger loading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using static Selsatia.Sollemex.Core.DataPoints.Definitions;
using Selsatia.Sollemex.Core.Interfaces.DataPoints;
using Selsatia.Sollemex.Modules.SelsatiaDevice.ChannelService.Interface;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.DeviceDescription;
using Selsatia.Sollemex.Universal.Extensions;
using DefinitionDataPoint = Selsatia.Sollemex.Core.DataPoints.Definitions.DataPoint;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.ChannelService
{
    public class DeviceDefinitionService : IDeviceDefinitionService
    {
        /// <summary>
        /// Fields shared by channels and data points; Name, TypeUrn, the hint and the flags can
        /// only be set inside this assembly, while SortIndex and ParentUri are publicly settable.
        /// </summary>
        public class DefinitionObjectBase : IDefinitionServiceHelper
        {
            public string Name { get; internal set; }

            public string TypeUrn { get; internal set; }

            public string ObvobexHint { get; internal set; }

            public bool Enabled { get; internal set; }

            public bool Visible { get; internal set; }

            public string SortIndex { get; set; }

            public Uri ParentUri { get; set; }
        }

        /// <summary>
        /// One expanded copy of a channel entry; Index is its zero-based position among the entry's
        /// Count copies.
        /// </summary>
        public class Channel : DefinitionObjectBase
        {
            public IEnumerable<DataPoint> DataPoints { get; internal set; }

            public int Index { get; internal set; }
        }

        public class DataPoint : DefinitionObjectBase
        {
            public string DefaultValueInit { get; private set; }

            public string DefaultValue { get; private set; }

            public string ValueEvent { get; private set; }

            /// <summary>
            /// Zero when the description gives no cache timeout.
            /// </summary>
            public int CachedValueTimeout { get; private set; }

            public bool Eventing { get; internal set; }

            public bool Write { get; internal set; }

            public bool Read { get; internal set; }

            public string ValueTypeUrn { get; private set; }

            public string ValueSubtypeUrn { get; private set; }

            public string Description { get; private set; }

            /// <summary>
            /// True only when ValueEvent is exactly "always"; the comparison is case-sensitive.
            /// </summary>
            public bool EventAlways { get; private set; }

            /// <summary>
            /// The template pass runs first and the instance pass overrides it. Name and
            /// Description are then resolved again, because the instance pass sets Description from
            /// the instance alone and would leave it empty, losing the definition's text, when the
            /// description omits it.
            /// </summary>
            internal void AddInformationFrom(DeviceDescriptionReader.DataPointInstanceData dataPointInstanceData, DataPointTemplate dataPointTemplate, DefinitionDataPoint dataPoint)
            {
                AddInformationFrom(dataPointTemplate, dataPoint);
                AddInformationFrom(dataPointInstanceData);
                Name = ValueResolver.From(dataPointInstanceData.Name, dataPointTemplate.Name);
                Description = ValueResolver.From(dataPointInstanceData.Description, dataPoint.Description);
            }

            /// <summary>
            /// Used for typed count-based points, which have no template: Read, Write and Eventing
            /// stay false unless the instance supplies them. Type URNs come from the definition,
            /// and the description falls back to the definition's.
            /// </summary>
            internal void AddInformationFrom(DeviceDescriptionReader.DataPointInstanceData dataPointInstanceData, DefinitionDataPoint dataPoint)
            {
                AddInformationFrom(dataPointInstanceData);
                ValueTypeUrn = dataPoint.ValueTypeUrn;
                ValueSubtypeUrn = dataPoint.ValueSubtypeUrn;
                Description = ValueResolver.From(dataPointInstanceData.Description, dataPoint.Description);
            }

            /// <summary>
            /// Instance-only pass. The hint, Enabled, Visible, ValueEvent and both default values
            /// are overwritten unconditionally. Only the three access flags keep earlier values
            /// when the instance leaves them unset.
            /// </summary>
            internal void AddInformationFrom(DeviceDescriptionReader.DataPointInstanceData dataPointInstanceData)
            {
                Description = ValueResolver.From(dataPointInstanceData.Description);
                ObvobexHint = dataPointInstanceData.ObvobexHint;
                Enabled = dataPointInstanceData.Enabled;
                Visible = dataPointInstanceData.Visible;
                // A null flag keeps the template-derived value: template Read "M" gives true, and
                // ReadAccess null leaves it true, while ReadAccess false turns it off.
                OverwriteFlagIfDataAvailable(flag => Read = flag, dataPointInstanceData.ReadAccess);
                OverwriteFlagIfDataAvailable(flag => Write = flag, dataPointInstanceData.WriteAccess);
                OverwriteFlagIfDataAvailable(flag => Eventing = flag, dataPointInstanceData.Eventing);
                // XmlConvert.ToInt32 parses an XML integer, for example "30" gives 30. A
                // non-integer string throws instead of defaulting.
                CachedValueTimeout = (!string.IsNullOrEmpty(dataPointInstanceData.CacheValueTimeOut)) ? XmlConvert.ToInt32(dataPointInstanceData.CacheValueTimeOut) : 0;
                ValueEvent = dataPointInstanceData.ValueEvent;
                EventAlways = dataPointInstanceData.ValueEvent == "always";
                DefaultValueInit = dataPointInstanceData.DefaultValueInit;
                DefaultValue = dataPointInstanceData.DefaultValue;
            }

            /// <summary>
            /// Template pass: Name is the template's or empty, and the access flags come from its
            /// "M"/"O" codes.
            /// </summary>
            internal void AddInformationFrom(DataPointTemplate dataPointTemplate, DefinitionDataPoint dataPoint)
            {
                Name = ValueResolver.From(dataPointTemplate.Name);
                Description = ValueResolver.From(dataPoint.Description);
                ValueTypeUrn = dataPoint.ValueTypeUrn;
                ValueSubtypeUrn = dataPoint.ValueSubtypeUrn;
                Read = ToBool(dataPointTemplate.Read);
                Write = ToBool(dataPointTemplate.Write);
                Eventing = ToBool(dataPointTemplate.Event);
            }

            private static void OverwriteFlagIfDataAvailable(Action<bool> setValue, bool? sourceData)
            {
                if (sourceData.HasValue)
                {
                    setValue(sourceData.Value);
                }
            }

            /// <summary>
            /// True for "M" or "O" in any case, so "m" gives true; null, empty or any other code
            /// such as "X" gives false.
            /// </summary>
            private static bool ToBool(string dataPointTemplateData)
            {
                if (string.IsNullOrEmpty(dataPointTemplateData))
                {
                    return false;
                }

                return dataPointTemplateData.ToUpperInvariant() == "M"
                    || dataPointTemplateData.ToUpperInvariant() == "O";
            }

            internal class ValueResolver
            {
                /// <summary>
                /// Returns the first argument that is neither null nor empty, else an empty string;
                /// From(null, "", "Temp") gives "Temp". Whitespace-only strings count as present.
                /// </summary>
                public static string From(params string[] values)
                {
                    return values.FirstOrDefault(v => !string.IsNullOrEmpty(v)) ?? string.Empty;
                }
            }
        }

        /// <summary>
        /// Can be injected through the constructor; when both this and channels are non-empty,
        /// InitializeSubDevices does not read the file.
        /// </summary>
        private readonly IList<DeviceDescriptionReader.SubDevice> logicalDevices;
        private readonly IDictionary<DeviceDescriptionReader.SubDevice, IEnumerable<Channel>> channels;
        private readonly IDeviceDescriptionReaderFactory deviceDescriptionReaderFactory;
        private readonly IDeviceCatalogItemModel catalogItem;
        private readonly IDefinitions definitions;
        /// <summary>
        /// Raw channel instance data per sub-device, filled only by AddChannels and never injected.
        /// </summary>
        private readonly IDictionary<DeviceDescriptionReader.SubDevice, IEnumerable<DeviceDescriptionReader.ChannelInstanceData>> channelDeviceDefinitions;

        public DeviceDefinitionService(IDefinitions definitions, IDeviceDescriptionReaderFactory deviceDescriptionReaderFactory, IDeviceCatalogItemModel catalogItem, IList<DeviceDescriptionReader.SubDevice> logicalDevices = null, IDictionary<DeviceDescriptionReader.SubDevice, IEnumerable<Channel>> channels = null)
        {
            this.deviceDescriptionReaderFactory = deviceDescriptionReaderFactory;
            this.catalogItem = catalogItem;
            this.definitions = definitions;
            this.logicalDevices = logicalDevices ?? new List<DeviceDescriptionReader.SubDevice>();
            this.channels = channels ?? new Dictionary<DeviceDescriptionReader.SubDevice,IEnumerable<Channel>>();
            this.channelDeviceDefinitions = new Dictionary<DeviceDescriptionReader.SubDevice, IEnumerable<DeviceDescriptionReader.ChannelInstanceData>>();
        }

        /// <summary>
        /// Throws KeyNotFoundException for a sub-device not yet loaded, since it does not trigger
        /// loading.
        /// </summary>
        public IEnumerable<DeviceDescriptionReader.ChannelInstanceData> GetChannelDeviceDefinition(DeviceDescriptionReader.SubDevice subDevice)
        {
            return this.channelDeviceDefinitions[subDevice];
        }

        /// <summary>
        /// Matches by TypeUrn across every sub-device, so same-type channels from different
        /// sub-devices are all returned. The query runs lazily against the live dictionary each
        /// time it is enumerated.
        /// </summary>
        public IEnumerable<Channel> GetChannels(DeviceDescriptionReader.ChannelInstanceData channelInstanceData)
        {
            var allChannels = this.channels.SelectMany(kvp => kvp.Value);

            return allChannels.Where(c => c.TypeUrn == channelInstanceData.TypeUrn);
        }

        /// <summary>
        /// Single throws when the sub-device holds zero or several channels of that type. A channel
        /// entry with Count 2, for example, yields two channels sharing one TypeUrn.
        /// </summary>
        public Channel GetChannel(DeviceDescriptionReader.SubDevice subDevice, string typeUrn)
        {
            return this.channels[subDevice].Single(c => c.TypeUrn == typeUrn);
        }

        /// <summary>
        /// Uses the first sub-device's system type and triggers loading through GetSubDevices.
        /// </summary>
        public SystemTypeEnum GetSystemType()
        {
            return this.GetSubDevices().FirstOrDefault().SystemType;
        }

        public IEnumerable<Channel> GetChannels(DeviceDescriptionReader.SubDevice subDevice)
        {
            this.InitializeSubDevices();
            return this.channels[subDevice];
        }

        public IEnumerable<DeviceDescriptionReader.SubDevice> GetSubDevices()
        {
            this.InitializeSubDevices();
            return this.logicalDevices;
        }

        /// <summary>
        /// Empties the sub-device list and the channel map, so the next loading call sees them as
        /// empty; channelDeviceDefinitions is left as is.
        /// </summary>
        internal void Reset()
        {
            logicalDevices.Clear();
            channels.Clear();
        }

        private void InitializeSubDevices()
        {
            // Loading runs when either collection is empty. A description with no sub-devices
            // leaves both empty, so every call reopens the file.
            if (!this.logicalDevices.Any() || !this.channels.Any())
            {
                // The reader is disposed after the loop, so all reading must finish inside it.
                // This is why each channel's DataPoints are materialised with ToList while the
                // factories' lazy iterators still have an open reader.
                using (var deviceDescriptionReader = this.deviceDescriptionReaderFactory.Create<string>(this.catalogItem.Filepath))
                {
                    foreach (var subDevice in deviceDescriptionReader.GetSubDevices())
                    {
                        this.logicalDevices.Add(subDevice);
                        this.AddChannels(subDevice, deviceDescriptionReader);
                    }
                }
            }
        }

        /// <summary>
        /// The channel list is registered before it is filled and is populated by reference.
        /// Dictionary.Add throws if the sub-device is already a key.
        /// </summary>
        private void AddChannels(DeviceDescriptionReader.SubDevice subDevice, IDeviceDescriptionReader deviceDescriptionReader)
        {
            var channel = new List<Channel>();
            this.channels.Add(subDevice, channel);

            var deviceChannelInstanceDataList = new List<DeviceDescriptionReader.ChannelInstanceData>();
            this.channelDeviceDefinitions.Add(subDevice, deviceChannelInstanceDataList);

            foreach (var deviceChannelInstanceData in deviceDescriptionReader.GetChannelInstanceDataCollection(subDevice))
            {
                // Instance data is recorded even when ChannelFactory finds no template and yields
                // no channels.
                deviceChannelInstanceDataList.Add(deviceChannelInstanceData);

                var channels = ChannelFactory.Create(deviceChannelInstanceData, deviceDescriptionReader, this.definitions);

                channels.Foreach(channel.Add);
            }
        }

        private static class ChannelFactory
        {
            public static IEnumerable<Channel> Create(DeviceDescriptionReader.ChannelInstanceData deviceChannelInstanceData, IDeviceDescriptionReader deviceDescriptionReader, IDefinitions definitions)
            {
                // An unknown channel type yields no channels at all.
                var channelTemplate = definitions.GetChannelTemplate(deviceChannelInstanceData.TypeUrn);

                if (channelTemplate != null)
                {
                    // Count 0 or less produces no channels.
                    for (int i = 0; i < deviceChannelInstanceData.Count; i++)
                    {
                        // Name treats the entry name as a composite format with a 1-based number:
                        // "Output {0}" with i = 1 gives "Output 2". SortIndex appends i '1'
                        // characters to the raw name, so copies 0, 1 and 2 get name, name+"1" and
                        // name+"11". Each copy gets its own data point list built from the same
                        // instance data, since the index is not passed on.
                        yield return new Channel
                                         {
                                             Name = string.Format(deviceChannelInstanceData.Name, i + 1),
                                             TypeUrn = deviceChannelInstanceData.TypeUrn,
                                             ObvobexHint = deviceChannelInstanceData.ObvobexHint,
                                             Enabled = deviceChannelInstanceData.Enabled,
                                             Visible = deviceChannelInstanceData.Visible,
                                             SortIndex = string.Format("{0}{1}", deviceChannelInstanceData.Name, new string('1', i)),
                                             Index = i,
                                             DataPoints = DataPointFactory.Create(deviceChannelInstanceData, deviceDescriptionReader, channelTemplate, definitions).ToList()
                                         };
                    }
                }
            }
        }

        private static class DataPointFactory
        {
            public static IEnumerable<DataPoint> Create(DeviceDescriptionReader.ChannelInstanceData channelInstanceData, IDeviceDescriptionReader deviceDescriptionReader, ChannelTemplate channelTemplate,
                                                        IDefinitions definitions1)
            {
                // Template data points come first, in template order, followed by any count-based
                // points from the description.
                foreach (var dataPointTemplate in channelTemplate.DataPoints)
                {
                    yield return CreateIndexBasedDataPoint(channelInstanceData, deviceDescriptionReader, definitions1, dataPointTemplate);
                }

                if (channelInstanceData.HasCountBasedDataPoints)
                {
                    foreach (var datapointInstanceData in deviceDescriptionReader.GetDataPointInstanceDataCollection(channelInstanceData))
                    {
                        // Each count-based entry is expanded Count times, and its name is
                        // formatted with i + 1.
                        for (int i = 0; i < datapointInstanceData.Count; i++)
                        {
                            yield return CreateCountBasedDataPoint(datapointInstanceData, i, definitions1);
                        }
                    }
                }
            }

            /// <summary>
            /// TypeUrn comes from the template. Definition values are set first, then overridden
            /// when the description has an entry at the template's Index.
            /// </summary>
            private static DataPoint CreateIndexBasedDataPoint(DeviceDescriptionReader.ChannelInstanceData channelInstanceData, IDeviceDescriptionReader deviceDescriptionReader,
                                                               IDefinitions definitions1, DataPointTemplate dataPointTemplate)
            {
                var point = new DataPoint{TypeUrn = dataPointTemplate.TypeUrn};
                InitDataPointFromDefinitionsInformation(point, dataPointTemplate, definitions1);
                OverwriteDataPointInformationFromDeviceDescription(point, channelInstanceData, dataPointTemplate, deviceDescriptionReader, definitions1);
                return point;
            }

            private static DataPoint CreateCountBasedDataPoint(DeviceDescriptionReader.DataPointInstanceData datapointInstanceData, int i, IDefinitions definitions1)
            {
                // Entries that carry a data point URN get definition-backed type information; the
                // others get only instance values.
                if (datapointInstanceData.HasTypeInformation)
                {
                    return CreateTypedCountBasedDataPoint(datapointInstanceData, i, definitions1);
                }
                return CreateGenericCountBasedDataPoint(datapointInstanceData, i);
            }

            /// <summary>
            /// No TypeUrn or value type is set. The formatted Name survives because the
            /// instance-only pass never assigns Name.
            /// </summary>
            private static DataPoint CreateGenericCountBasedDataPoint(DeviceDescriptionReader.DataPointInstanceData datapointInstanceData, int i)
            {
                var point = new DataPoint {Name = string.Format(datapointInstanceData.Name, i + 1)};
                point.AddInformationFrom(datapointInstanceData);
                return point;
            }

            private static DataPoint CreateTypedCountBasedDataPoint(DeviceDescriptionReader.DataPointInstanceData datapointInstanceData, int i, IDefinitions definitions1)
            {
                // The definition is looked up by the entry's own URN. The two-argument pass leaves
                // the formatted Name intact.
                var point = new DataPoint {Name = string.Format(datapointInstanceData.Name, i + 1), TypeUrn = datapointInstanceData.DataPointUrn};
                var definition = definitions1.GetDataPoint(datapointInstanceData.DataPointUrn);
                point.AddInformationFrom(datapointInstanceData, definition);
                return point;
            }

            private static void InitDataPointFromDefinitionsInformation(DataPoint point, DataPointTemplate dataPointTemplate, IDefinitions definitions1)
            {
                var dataPoint = definitions1.GetDataPoint(dataPointTemplate);
                point.AddInformationFrom(dataPointTemplate, dataPoint);
            }

            private static void OverwriteDataPointInformationFromDeviceDescription(DataPoint point, DeviceDescriptionReader.ChannelInstanceData channelInstanceData,
                                                                                   DataPointTemplate dataPointTemplate, IDeviceDescriptionReader deviceDescriptionReader,
                                                                                   IDefinitions definitions1)
            {
                // Null means the description has no override for this template index, so the point
                // keeps its template and definition values.
                DeviceDescriptionReader.DataPointInstanceData dataPointInstanceData = deviceDescriptionReader.GetDataPointInstanceDataByIndex(channelInstanceData,
                                                                                                                                              dataPointTemplate.Index);
                if (dataPointInstanceData != null)
                {
                    // The same definition is fetched again so the three-source pass can restore
                    // its description and the template name as fallbacks.
                    var dataPoint = definitions1.GetDataPoint(dataPointTemplate);
                    point.AddInformationFrom(dataPointInstanceData, dataPointTemplate, dataPoint);
                }
            }
        }
    }
}
