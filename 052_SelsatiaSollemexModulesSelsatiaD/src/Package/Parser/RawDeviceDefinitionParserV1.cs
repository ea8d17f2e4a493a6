/*
 * Reads a deviceDefinition XML document into a RawDeviceDefinitionModel tree by walking it with
 * LINQ to XML. Parse fills the root's attributes and description, then builds three top-level
 * lists: devices, channels and data points. GetDevices builds each device from its attributes plus
 * the channel, staticComponent and component elements directly under it. GetChannels and
 * GetDataPoints read the direct children of whatever container they receive, so the same methods
 * serve both the top-level sections and the nested ones. Parameters and parameter sets go to
 * injected parsers, and ObvobexHint and SystemType text passes through TypeConverters held in
 * static fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using Autofac.Features.Indexed;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Parser
{
    public class RawDeviceDefinitionParserV1 : RawParserBase, IRawDeviceDefinitionParser
    {
        private readonly IRawParameterParser parameterParser;

        private readonly IRawParameterSetParser parameterSetParser;
        /// <summary>
        /// Both converters are fetched from TypeDescriptor once per type and shared by every
        /// instance and call. Each ConvertFrom receives the raw attribute string returned by
        /// ReceiveStringAttribute.
        /// </summary>
        private readonly static TypeConverter ObvobexHintConverter = TypeDescriptor.GetConverter(typeof(ObvobexHintEnum));

        private readonly static TypeConverter SystemTypeConverter = TypeDescriptor.GetConverter(typeof(SystemTypeEnum));

        /// <summary>
        /// Autofac's IIndex returns the implementations registered under key 1. The lookup happens
        /// once here, so a parser registered under another key is never used by this class.
        /// </summary>
        public RawDeviceDefinitionParserV1(IIndex<int, IRawParameterParser> parameterParsers,
            IIndex<int, IRawParameterSetParser> parameterSetParsers)
        {
            parameterParser = parameterParsers[1];
            parameterSetParser = parameterSetParsers[1];
        }

        /// <summary>
        /// Names used for attribute lookups. XName comparison is ordinal, so the case here must
        /// match the document exactly.
        /// </summary>
        private struct XmlAttribute
        {
            public const string Name = "Name";
            public const string Version = "Version";

            public const string ObvobexHint = "ObvobexHint";

            public const string Description = "description";

            public const string StartId = "StartId";

            public const string Type = "Type";

            public const string Enable = "Enable";

            public const string Visible = "Visible";

            public const string Count = "Count";

            public const string IdIntervalOffset = "IdIntervalOffset";
            public const string ObvobexLocatable = "ObvobexLocatable";

            public const string ResetOnObvobexCommisioning = "ResetOnObvobexCommisioning";

            public const string TypeUrn = "TypeURN";

            public const string StartIdType = "StartIdType";

            public const string Index = "Index";

            public const string FieldType = "FieldType";

            public const string FieldHandlerName = "FieldHandlerName";

            public const string Read = "Read";

            public const string Write = "Write";

            public const string ObjectType = "ObjectType";

            public const string ValueType = "ValueType";

            public const string ValueSubType = "ValueSubType";

            public const string WriteAccess = "WriteAccess";

            public const string ReadAccess = "ReadAccess";

            public const string Eventing = "Eventing";

            public const string ValueEvent = "ValueEvent";

            public const string CachedValueTimeout = "CachedValueTimeout";

            public const string DefaultValueInit = "DefaultValueInit";

            public const string DefaultValue = "DefaultValue";
            public const string SystemType = "SystemType";
        }

        /// <summary>
        /// Element names. "component" and "staticComponent" tell apart the two alarm-component
        /// lists read from a device, and "param" is the child of nameParameter that holds its text.
        /// </summary>
        private struct XmlElement
        {
            public const string DeviceDefinition = "deviceDefinition";

            public const string Devices = "devices";

            public const string Channels = "channels";

            public const string Datapoints = "dataPoints";
            public const string Device = "device";

            public const string Description = "description";

            public const string Component = "component";

            public const string StaticComponent = "staticComponent";

            public const string Channel = "channel";

            public const string DefaultDpIndex = "defaultDPIndex";

            public const string DataPoint = "dataPoint";

            public const string Access = "access";

            public const string ValueDefinitions = "valueDefinitions";

            public const string FieldProperties = "fieldProperties";

            public const string Knx = "knx";
            public const string ReadGroupAddress = "readGroupAddress";
            public const string WriteGroupAddress = "writeGroupAddress";
            public const string ListenerGroupAddress = "listenerGroupAddress";

            public const string Dpt = "dpt";

            public const string Gds = "gds";

            public const string Address = "address";

            public const string Internal = "internal";
            public const string Value = "value";

            public const string NameParameter = "nameParameter";

            public const string ValueParameter = "param";
            public const string Parameters = "parameters";
            public const string ParameterSets = "parameterSets";
        }

        /// <summary>
        /// XDocument.Element looks only at the root element, so a deviceDefinition element nested
        /// below some other root is not found.
        /// </summary>
        public bool CanParse(XDocument document)
        {
            return document.Element(XmlElement.DeviceDefinition) != null;
        }

        /// <summary>
        /// Parse does not repeat the CanParse check. The three list readers get null through ?.
        /// when deviceDefinition is missing, and each returns an empty list for null.
        /// </summary>
        public RawDeviceDefinitionModel Parse(XDocument document)
        {
            var rawDefinition = new RawDeviceDefinitionModel();

            var deviceDefinitionElement = document.Element(XmlElement.DeviceDefinition);

            rawDefinition.Name = ReceiveStringAttribute(deviceDefinitionElement, XmlAttribute.Name);
            rawDefinition.Version = ReceiveStringAttribute(deviceDefinitionElement, XmlAttribute.Version);
            // ConvertFrom is given the raw attribute string, so a value that the ObvobexHintEnum
            // converter does not recognise makes the converter throw instead of leaving ObvobexHint
            // unset.
            rawDefinition.ObvobexHint = (ObvobexHintEnum?) ObvobexHintConverter.ConvertFrom(ReceiveStringAttribute(deviceDefinitionElement, XmlAttribute.ObvobexHint));

            // Descriptions here and on every nested item are the text of a child description
            // element, not an attribute.
            rawDefinition.Description = ReceiveStringElementValue(deviceDefinitionElement, XmlElement.Description);

            // Each top-level section is optional: a missing devices, channels or dataPoints
            // element yields an empty list.
            rawDefinition.Devices = GetDevices(deviceDefinitionElement?.Element(XmlElement.Devices));
            rawDefinition.Channels = GetChannels(deviceDefinitionElement?.Element(XmlElement.Channels));
            rawDefinition.DataPoints = GetDataPoints(deviceDefinitionElement?.Element(XmlElement.Datapoints));

            return rawDefinition;
        }

        /// <summary>
        /// Returns one Device for each direct device child, in document order. For example, a
        /// devices element holding a device named "A" that contains two channel elements and one
        /// component element gives a single Device with two Channels, one AlarmComponent and no
        /// StaticAlarmComponents.
        /// </summary>
        private IEnumerable<RawDeviceDefinitionModel.Device> GetDevices(XContainer devices)
        {
            IList<RawDeviceDefinitionModel.Device> modelDevices = new List<RawDeviceDefinitionModel.Device>();

            if (devices != null)
            {
                var deviceElements = devices.Elements(XmlElement.Device);
                foreach (var deviceElement in deviceElements)
                {
                    // The child lists are read from deviceElement itself, so channel,
                    // staticComponent and component elements must sit directly under device, with
                    // no wrapping channels element. Parameters and parameter sets are delegated to
                    // the injected parsers.
                    modelDevices.Add(new RawDeviceDefinitionModel.Device
                    {
                        Name = ReceiveStringAttribute(deviceElement, XmlAttribute.Name),
                        StartId = ReceiveIntegerAttribute(deviceElement, XmlAttribute.StartId),
                        Type = ReceiveStringAttribute(deviceElement, XmlAttribute.Type),
                        Enable = ReceiveBoolAttribute(deviceElement, XmlAttribute.Enable),
                        Visible = ReceiveBoolAttribute(deviceElement, XmlAttribute.Visible),
                        Count = ReceiveIntegerAttribute(deviceElement, XmlAttribute.Count),
                        IdIntervalOffset = ReceiveIntegerAttribute(deviceElement, XmlAttribute.IdIntervalOffset),
                        ObvobexHint = (ObvobexHintEnum?) ObvobexHintConverter.ConvertFrom(ReceiveStringAttribute(deviceElement, XmlAttribute.ObvobexHint)),
                        ObvobexLocatable = ReceiveBoolAttribute(deviceElement, XmlAttribute.ObvobexLocatable),
                        SystemType = GetSystemType(deviceElement),
                        NameParameter = GetNameParameter(deviceElement),
                        Description = ReceiveStringElementValue(deviceElement, XmlElement.Description),
                        Channels = GetChannels(deviceElement),
                        StaticAlarmComponents = GetStaticAlarmComponents(deviceElement),
                        AlarmComponents = GetAlarmComponents(deviceElement),
                        Parameters = GetParameter(deviceElement),
                        ParameterSets = ParseParameterSets(deviceElement),
                    });
                }
            }

            return modelDevices;
        }

        /// <summary>
        /// Receives a device element and reads its direct component children. The device's
        /// staticComponent children are read by GetStaticAlarmComponents instead.
        /// </summary>
        private IEnumerable<RawDeviceDefinitionModel.AlarmComponent> GetAlarmComponents(XContainer alarmComponents)
        {
            IList<RawDeviceDefinitionModel.AlarmComponent> modelAlarmComponents = new List<RawDeviceDefinitionModel.AlarmComponent>();

            if (alarmComponents != null)
            {
                var alarmComponentElements = alarmComponents.Elements(XmlElement.Component);
                foreach (var alarmComponentElement in alarmComponentElements)
                {
                    // ResetOnObvobexCommisioning uses the explicit XAttribute-to-bool? conversion.
                    // A missing attribute gives null, "true"/"1" and "false"/"0" are parsed by
                    // XmlConvert, and other text throws FormatException. This differs from the
                    // ReceiveBoolAttribute calls used for the same attribute in the other methods.
                    modelAlarmComponents.Add(new RawDeviceDefinitionModel.AlarmComponent
                    {
                        NameParameter = GetNameParameter(alarmComponentElement),
                        Description = ReceiveStringElementValue(alarmComponentElement, XmlElement.Description),
                        Name = ReceiveStringAttribute(alarmComponentElement, XmlAttribute.Name),
                        ResetOnObvobexCommisioning = (bool?)alarmComponentElement.Attribute(XmlAttribute.ResetOnObvobexCommisioning),
                        SystemType = GetSystemType(alarmComponentElement),
                        TypeUrn = ReceiveStringAttribute(alarmComponentElement, XmlAttribute.TypeUrn),

                    });
                }
            }

            return modelAlarmComponents;
        }

        /// <summary>
        /// Reads direct staticComponent children. Unlike the alarm components above, these also
        /// carry id-range fields (StartId, StartIdType, Index, Count, IdIntervalOffset) and the
        /// enable and visibility flags.
        /// </summary>
        private IEnumerable<RawDeviceDefinitionModel.StaticAlarmComponent> GetStaticAlarmComponents(XContainer staticAlarmComponents)
        {
            IList<RawDeviceDefinitionModel.StaticAlarmComponent> modelStaticAlarmComponents = new List<RawDeviceDefinitionModel.StaticAlarmComponent>();

            if (staticAlarmComponents != null)
            {
                var staticAlarmComponentElements = staticAlarmComponents.Elements(XmlElement.StaticComponent);
                foreach (var staticAlarmComponentElement in staticAlarmComponentElements)
                {
                    modelStaticAlarmComponents.Add(new RawDeviceDefinitionModel.StaticAlarmComponent
                    {
                        NameParameter = GetNameParameter(staticAlarmComponentElement),
                        Description = ReceiveStringElementValue(staticAlarmComponentElement, XmlElement.Description),
                        Name = ReceiveStringAttribute(staticAlarmComponentElement, XmlAttribute.Name),
                        TypeUrn = ReceiveStringAttribute(staticAlarmComponentElement, XmlAttribute.TypeUrn),
                        StartId = ReceiveIntegerAttribute(staticAlarmComponentElement, XmlAttribute.StartId),
                        StartIdType = ReceiveStringAttribute(staticAlarmComponentElement, XmlAttribute.StartIdType),
                        Index = ReceiveIntegerAttribute(staticAlarmComponentElement, XmlAttribute.Index),
                        Enable = ReceiveBoolAttribute(staticAlarmComponentElement, XmlAttribute.Enable),
                        Visible = ReceiveBoolAttribute(staticAlarmComponentElement, XmlAttribute.Visible),
                        Count = ReceiveIntegerAttribute(staticAlarmComponentElement, XmlAttribute.Count),
                        IdIntervalOffset = ReceiveIntegerAttribute(staticAlarmComponentElement, XmlAttribute.IdIntervalOffset),
                        ObvobexHint = (ObvobexHintEnum?) ObvobexHintConverter.ConvertFrom(ReceiveStringAttribute(staticAlarmComponentElement, XmlAttribute.ObvobexHint)),
                        ResetOnObvobexCommisioning = ReceiveBoolAttribute(staticAlarmComponentElement, XmlAttribute.ResetOnObvobexCommisioning)
                    });
                }
            }

            return modelStaticAlarmComponents;
        }

        /// <summary>
        /// Called with the top-level channels element and with each device element. In both cases
        /// it takes only direct channel children, and a null container gives an empty list.
        /// </summary>
        private IEnumerable<RawDeviceDefinitionModel.Channel> GetChannels(XContainer channels)
        {
            IList<RawDeviceDefinitionModel.Channel> modelChannels = new List<RawDeviceDefinitionModel.Channel>();

            if (channels != null)
            {
                var channelElements = channels.Elements(XmlElement.Channel);
                foreach (var channelElement in channelElements)
                {
                    var modelChannel = new RawDeviceDefinitionModel.Channel
                    {
                        Name = ReceiveStringAttribute(channelElement, XmlAttribute.Name),
                        TypeUrn = ReceiveStringAttribute(channelElement, XmlAttribute.TypeUrn),
                        FieldType = ReceiveStringAttribute(channelElement, XmlAttribute.FieldType),
                        FieldHandlerName = ReceiveStringAttribute(channelElement, XmlAttribute.FieldHandlerName),
                        StartId = ReceiveIntegerAttribute(channelElement, XmlAttribute.StartId),
                        StartIdType = ReceiveStringAttribute(channelElement, XmlAttribute.StartIdType),
                        Index = ReceiveIntegerAttribute(channelElement, XmlAttribute.Index),
                        Enable = ReceiveBoolAttribute(channelElement, XmlAttribute.Enable),
                        Visible = ReceiveBoolAttribute(channelElement, XmlAttribute.Visible),
                        Count = ReceiveIntegerAttribute(channelElement, XmlAttribute.Count),
                        IdIntervalOffset = ReceiveIntegerAttribute(channelElement, XmlAttribute.IdIntervalOffset),
                        ObvobexHint = (ObvobexHintEnum?) ObvobexHintConverter.ConvertFrom(ReceiveStringAttribute(channelElement, XmlAttribute.ObvobexHint)),
                        ResetOnObvobexCommissioning = ReceiveBoolAttribute(channelElement, XmlAttribute.ResetOnObvobexCommisioning),
                        NameParameter = GetNameParameter(channelElement),
                        Description = ReceiveStringElementValue(channelElement, XmlElement.Description),
                    };

                    // defaultDPIndex is optional. Its Read and Write attributes fill
                    // DefaultDpIndexRead and DefaultDpIndexWrite; when the element is absent, both
                    // keep the model's default values.
                    var defaultDpIndexElement = channelElement.Element(XmlElement.DefaultDpIndex);
                    if (defaultDpIndexElement != null)
                    {
                        modelChannel.DefaultDpIndexRead = ReceiveIntegerAttribute(defaultDpIndexElement, XmlAttribute.Read);
                        modelChannel.DefaultDpIndexWrite = ReceiveIntegerAttribute(defaultDpIndexElement, XmlAttribute.Write);
                    }

                    // A channel's data points are the dataPoint elements directly under the
                    // channel element, read by the same method that handles the top-level
                    // dataPoints section.
                    modelChannel.DataPoints = GetDataPoints(channelElement);

                    modelChannels.Add(modelChannel);
                }
            }

            return modelChannels;
        }

        /// <summary>
        /// Called with the top-level dataPoints element and with each channel element; only direct
        /// dataPoint children are read. The optional access, valueDefinitions and fieldProperties
        /// children each fill their own fields, and a missing one leaves those fields at their
        /// defaults.
        /// </summary>
        private IEnumerable<RawDeviceDefinitionModel.DataPoint> GetDataPoints(XContainer dataPoints)
        {
            IList<RawDeviceDefinitionModel.DataPoint> modelDataPoints = new List<RawDeviceDefinitionModel.DataPoint>();

            if (dataPoints != null)
            {
                var dataPointElements = dataPoints.Elements(XmlElement.DataPoint);
                foreach (var dataPointElement in dataPointElements)
                {
                    var modelDataPoint = new RawDeviceDefinitionModel.DataPoint
                    {
                        Name = ReceiveStringAttribute(dataPointElement, XmlAttribute.Name),
                        ObjectType = ReceiveStringAttribute(dataPointElement, XmlAttribute.ObjectType),
                        FieldHandlerName = ReceiveStringAttribute(dataPointElement, XmlAttribute.FieldHandlerName),
                        StartId = ReceiveIntegerAttribute(dataPointElement, XmlAttribute.StartId),
                        Index = ReceiveIntegerAttribute(dataPointElement, XmlAttribute.Index),
                        Enable = ReceiveBoolAttribute(dataPointElement, XmlAttribute.Enable),
                        Visible = ReceiveBoolAttribute(dataPointElement, XmlAttribute.Visible),
                        Count = ReceiveIntegerAttribute(dataPointElement, XmlAttribute.Count),
                        ValueType = ReceiveStringAttribute(dataPointElement, XmlAttribute.ValueType),
                        ValueSubType = ReceiveStringAttribute(dataPointElement, XmlAttribute.ValueSubType),
                        ObvobexHint = (ObvobexHintEnum?) ObvobexHintConverter.ConvertFrom(ReceiveStringAttribute(dataPointElement, XmlAttribute.ObvobexHint)),
                        NameParameter = GetNameParameter(dataPointElement),
                        Description = ReceiveStringElementValue(dataPointElement, XmlElement.Description),
                    };

                    // Access flags are attributes of the access element: ReadAccess, WriteAccess
                    // and Eventing.
                    var accessElement = dataPointElement.Element(XmlElement.Access);
                    if (accessElement != null)
                    {
                        modelDataPoint.ReadAccess = ReceiveBoolAttribute(accessElement, XmlAttribute.ReadAccess);
                        modelDataPoint.WriteAccess = ReceiveBoolAttribute(accessElement, XmlAttribute.WriteAccess);
                        modelDataPoint.Eventing = ReceiveBoolAttribute(accessElement, XmlAttribute.Eventing);
                    }

                    // The value settings are attributes of valueDefinitions. CachedValueTimeout is
                    // read as an integer, and the others are kept as strings.
                    var valueDefinitionsElement = dataPointElement.Element(XmlElement.ValueDefinitions);
                    if (valueDefinitionsElement != null)
                    {
                        modelDataPoint.ValueEvent = ReceiveStringAttribute(valueDefinitionsElement, XmlAttribute.ValueEvent);
                        modelDataPoint.CachedValueTimeout = ReceiveIntegerAttribute(valueDefinitionsElement, XmlAttribute.CachedValueTimeout);
                        modelDataPoint.DefaultValueInit = ReceiveStringAttribute(valueDefinitionsElement, XmlAttribute.DefaultValueInit);
                        modelDataPoint.DefaultValue = ReceiveStringAttribute(valueDefinitionsElement, XmlAttribute.DefaultValue);
                    }

                    // fieldProperties may hold knx, gds and internal children, and each is read
                    // when present, so several can be set on one data point. For example, a
                    // fieldProperties element containing only a gds element with an address child
                    // sets Address, while the KNX addresses, Dpt and Value stay unset. These
                    // values are element text, not attributes.
                    var fieldPropertiesElement = dataPointElement.Element(XmlElement.FieldProperties);
                    if (fieldPropertiesElement != null)
                    {
                        var fieldPropertiesKnxElement = fieldPropertiesElement.Element(XmlElement.Knx);
                        if (fieldPropertiesKnxElement != null)
                        {
                            modelDataPoint.ReadGroupAddress = ReceiveStringElementValue(fieldPropertiesKnxElement, XmlElement.ReadGroupAddress);
                            modelDataPoint.WriteGroupAddress = ReceiveStringElementValue(fieldPropertiesKnxElement, XmlElement.WriteGroupAddress);
                            modelDataPoint.ListenerGroupAddress = ReceiveStringElementValue(fieldPropertiesKnxElement, XmlElement.ListenerGroupAddress);
                            modelDataPoint.Dpt = ReceiveStringElementValue(fieldPropertiesKnxElement, XmlElement.Dpt);
                        }

                        var fieldPropertiesGdsElement = fieldPropertiesElement.Element(XmlElement.Gds);
                        if (fieldPropertiesGdsElement != null)
                        {
                            modelDataPoint.Address = ReceiveStringElementValue(fieldPropertiesGdsElement, XmlElement.Address);
                        }

                        var fieldPropertiesInternalElement = fieldPropertiesElement.Element(XmlElement.Internal);
                        if (fieldPropertiesInternalElement != null)
                        {
                            modelDataPoint.Value = ReceiveStringElementValue(fieldPropertiesInternalElement, XmlElement.Value);
                        }
                    }

                    modelDataPoints.Add(modelDataPoint);
                }
            }

            return modelDataPoints;
        }

        /// <summary>
        /// The parameters element is handed to the injected parser only when it exists and that
        /// parser's CanParse accepts it; otherwise an empty array is returned. The element is
        /// looked up again for each use.
        /// </summary>
        private IEnumerable<IRawParameterModelBase> GetParameter(XContainer device)
        {
            if (device?.Element(XmlElement.Parameters) != null
                && parameterParser.CanParse(device.Element(XmlElement.Parameters)))
            {
                return parameterParser.Parse(device.Element(XmlElement.Parameters));
            }

            return Array.Empty<IRawParameterModelBase>();
        }

        /// <summary>
        /// Returns the text of the param child inside nameParameter, or null when there is no
        /// nameParameter element. element must not be null, because Element is called on it
        /// directly; every caller passes an element taken from a loop.
        /// </summary>
        private string GetNameParameter(XContainer element)
        {
            var nameParameterElement = element.Element(XmlElement.NameParameter);

            if (nameParameterElement == null)
            {
                return null;
            }

            return ReceiveStringElementValue(nameParameterElement, XmlElement.ValueParameter);
        }

        /// <summary>
        /// Unlike ObvobexHint, which is nullable, SystemType always gets a value: any converter
        /// result that is not a SystemTypeEnum becomes SystemTypeEnum.Unknown.
        /// </summary>
        private SystemTypeEnum GetSystemType(XElement element)
        {
            var value = SystemTypeConverter.ConvertFrom(ReceiveStringAttribute(element, XmlAttribute.SystemType));
            return value is SystemTypeEnum type
                ? type
                : SystemTypeEnum.Unknown;
        }

        /// <summary>
        /// Uses the same gating as GetParameter on the device's parameterSets child, but returns an
        /// empty List when the element is missing or rejected.
        /// </summary>
        private IEnumerable<IRawParameterSet> ParseParameterSets(XElement templateElement)
        {
            var parameterSetsElement = templateElement.Element(XmlElement.ParameterSets);
            if (parameterSetsElement != null && parameterSetParser.CanParse(parameterSetsElement))
            {
                return parameterSetParser.Parse(parameterSetsElement);
            }
            return new List<IRawParameterSet>();
        }
    }
}
