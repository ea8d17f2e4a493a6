using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels
{
    /// <summary>
    /// Raw type for types.xml of a device plug in
    /// </summary>
    public class RawDeviceDefinitionModel
    {
        /// <summary>
        /// Constructor for RawModels
        /// </summary>
        public RawDeviceDefinitionModel()
        {
            // Channels and Devices start as empty lists so a freshly constructed model can be
            // enumerated without a null check. DataPoints gets no such default and stays null
            // until assigned, so callers must still check it. Every property has a public setter,
            // so any of these may later be replaced with null.
            this.Channels = new List<Channel>();
            this.Devices = new List<Device>();
        }

        /// <summary>
        /// Contains the name of the device, like it is displayed in the Management view.
        /// To get the internationalized name, use the Name field of the offered ISelsatiaDeviceTranslationProvider.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Contains the version of the device.
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Optional hint for the toolkit on how to represent the device.
        /// </summary>
        public ObvobexHintEnum? ObvobexHint { get; set; }

        /// <summary>
        /// Description of the device.
        /// This parameter may represent a description name or the description name 
        /// from db.OBVOBEX.tblDevice.DescriptionName, which is an external text and can be 
        /// translated in the management-service.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Containts a collection of Device declarations.
        /// </summary>
        public IEnumerable<Device> Devices { get; set; }

        /// <summary>
        /// Channels - to be used in devices references
        /// </summary>
        public IEnumerable<Channel> Channels { get; set; }

        /// <summary>
        /// Datapoints to be used inside channel definitions
        /// </summary>
        public IEnumerable<DataPoint> DataPoints { get; set; }

        /// <summary>
        /// Business object (Domain Model) for serializing and deserializing XML data
        /// </summary>
        public class Device
        {
            /// <summary>
            /// This parameter is used when a device contains several channels of the same type, 
            /// and is optional.
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            /// The type urn of the device.
            /// </summary>
            public string Type { get; set; }

            /// <summary>
            /// StartID parameter
            /// </summary>
            public int? StartId { get; set; }

            /// <summary>
            /// Bool that controls if a device is enable or disabled.
            /// </summary>
            public bool? Enable { get; set; }

            /// <summary>
            /// Bool that controls if a device is visible or invisible.
            /// </summary>
            public bool? Visible { get; set; }

            /// <summary>
            /// The Count parameter - that defines the number of devices. (standard = 1)
            /// </summary>
            public int? Count { get; set; }

            /// <summary>
            /// The IdIntervalOffset parameter
            /// </summary>
            public int? IdIntervalOffset { get; set; }

            /// <summary>
            /// Hint for the toolkit about how to represent the device
            /// (There are some standard values defined but extensions are 
            /// also possible)
            /// </summary>
            public ObvobexHintEnum? ObvobexHint { get; set; }

            /// <summary>
            /// ObvobexLocatable parameter
            /// </summary>
            public bool? ObvobexLocatable { get; set; }

            /// <summary>
            /// System type
            /// </summary>
            public SystemTypeEnum SystemType { get; set; }

            /// <summary>
            /// NameParameter can be used to set the field name of the device.
            /// It is possible to set a string constant or to use a link to a 
            /// device parameter with the $(parameter) syntax.
            /// If no constant or link is given by the attribute or no device
            /// is found the field will be set with the name of the xml element.
            /// </summary>
            public string NameParameter { get; set; }

            /// <summary>
            /// Description of the device.
            /// This parameter may represent a description name or the name of
            /// the deviceorder from db.OBVOBEX.tblDevice.DescriptionName which is
            /// an external text and can be translated in the management-service.
            /// </summary>
            public string Description { get; set; }

            /// <summary>
            /// Contains a collection of Channel declarations
            /// </summary>
            public IEnumerable<Channel> Channels { get; set; }

            /// <summary>
            /// Contains a collection of AlarmComponents
            /// </summary>
            public IEnumerable<AlarmComponent> AlarmComponents { get; set; }

            /// <summary>
            /// Contains a collection of StaticAlarmComponents
            /// </summary>
            public IEnumerable<StaticAlarmComponent> StaticAlarmComponents { get; set; }

            /// <summary>
            /// Parameters (collection)
            /// </summary>
            public IEnumerable<IRawParameterModelBase> Parameters { get; internal set; }

            /// <summary>
            /// ParameterSets (collection)
            /// </summary>
            public IEnumerable<IRawParameterSet> ParameterSets { get; internal set; }
        }

        /// <summary>
        /// Business object (Domain Model) for serializing and deserializing XML data
        /// </summary>
        public class DataPoint
        {
            /// <summary>
            /// Name of the datapoint
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            /// Sets the datapoint type
            /// </summary>
            public string ObjectType { get; set; }

            /// <summary>
            /// Type of the datapoint.
            /// </summary>
            public string FieldHandlerName { get; set; }

            /// <summary>
            /// Defines the datapoint start ID.
            /// </summary>
            public int? StartId { get; set; }

            /// <summary>
            /// Definition of the datapoint index.
            /// </summary>
            public int? Index { get; set; }

            /// <summary>
            /// Bool that controls if a datapoint is enable or disabled.
            /// </summary>
            public bool? Enable { get; set; }

            /// <summary>
            /// Bool that controls if a datapoint is visable or invisable.
            /// </summary>
            public bool? Visible { get; set; }

            /// <summary>
            /// Defines the count of datapoints with the same structure.
            /// </summary>
            public int? Count { get; set; }

            /// <summary>
            /// The type of the datapoint.
            /// </summary>
            public string ValueType { get; set; }

            /// <summary>
            /// The subtype of the datapoint.
            /// </summary>
            public string ValueSubType { get; set; }

            /// <summary>
            /// Hint for the toolkit about how to represent the datapoint
            /// </summary>
            public ObvobexHintEnum? ObvobexHint { get; set; }

            /// <summary>
            /// NameParameter can be used to set the name of the datapoint.
            /// It is possible to set a string constant or to use a link to a 
            /// device parameter with the $(parameter) syntax.
            /// If no constant or link is given by the attribute or no device
            /// is found the field will be set with the name of the xml element.
            /// </summary>
            public string NameParameter { get; set; }

            /// <summary>
            /// Description of the channel.
            /// This parameter may represent a description name or the name
            /// of the datapoint from db.OBVOBEX.tblDataPoint.Name which is an
            /// external text and can be translated in the management-service.
            /// </summary>
            public string Description { get; set; }

            /// <summary>
            /// Controls if the datapoint value may be read by the fieldbus.
            /// </summary>
            public bool? ReadAccess { get; set; }

            /// <summary>
            /// Controls if the datapoint value may be written by the fieldbus.
            /// </summary>
            public bool? WriteAccess { get; set; }

            /// <summary>
            /// Controls if the datapoint cache of values get events when new values are 
            /// written to the cache
            /// </summary>
            public bool? Eventing { get; set; }

            /// <summary>
            /// Gives the datapoint cache a hint which value is relevant to decide
            /// if an event should be created or not. (See dp-cache design.)
            /// </summary>
            public string ValueEvent { get; set; }

            /// <summary>
            /// Timeout in seconds until a cached value gets invalid.
            /// </summary>
            public int? CachedValueTimeout { get; set; }

            /// <summary>
            /// Gives the datapoint a default value, that will be used to write after init.
            /// </summary>
            public string DefaultValueInit { get; set; }

            /// <summary>
            /// Addtional datapoint default value, that could be used in conjunction with defaultvalueinit
            /// </summary>
            public string DefaultValue { get; set; }

            /// <summary>
            /// Defines the read group address to be used with this datapoint
            /// </summary>
            public string ReadGroupAddress { get; set; }

            /// <summary>
            /// Defines the write group address to be used with this datapoint
            /// </summary>
            public string WriteGroupAddress { get; set; }

            /// <summary>
            /// Defines the listener group address to be used with this datapoint
            /// </summary>
            public string ListenerGroupAddress { get; set; }

            /// <summary>
            /// Defines the dpt of the datapoint - further information about message size etc.
            /// </summary>
            public string Dpt { get; set; }

            /// <summary>
            /// Physical address - normally used in the binding
            /// </summary>
            public string Address { get; set; }

            /// <summary>
            /// An optional content - can be used in predefined bindings
            /// </summary>
            public string Value { get; set; }
        }

        /// <summary>
        /// Business object (Domain Model) for serializing and deserializing XML data
        /// </summary>
        public class Channel
        {
            /// <summary>
            /// Name of the channel
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            /// Defines the referenced channel type.
            /// </summary>
            public string TypeUrn { get; set; }

            /// <summary>
            /// The field type of the channel.
            /// </summary>
            public string FieldType { get; set; }

            /// <summary>
            /// The type of the channel to handle it in tk.
            /// </summary>
            public string FieldHandlerName { get; set; }

            /// <summary>
            /// Defines the channel start ID.
            /// </summary>
            public int? StartId { get; set; }

            /// <summary>
            /// Describes, how to interpret the startId. Channel infers from the hosting
            /// device/alarmComponent, if nothing is set
            /// </summary>
            public string StartIdType { get; set; }

            /// <summary>
            /// Definition of the channel index.
            /// </summary>
            public int? Index { get; set; }

            /// <summary>
            /// Bool that controls if a channel is enabled or disabled.
            /// </summary>
            public bool? Enable { get; set; }

            /// <summary>
            /// Bool that controls if a channel is visible or unvisible.
            /// </summary>
            public bool? Visible { get; set; }

            /// <summary>
            /// Defines the count of channels with the same structure.
            /// </summary>
            public int? Count { get; set; }

            /// <summary>
            /// The id interval offset of the channel.
            /// </summary>
            public int? IdIntervalOffset { get; set; }

            /// <summary>
            /// Hint for the toolkit about how to represent the channel
            /// </summary>
            public ObvobexHintEnum? ObvobexHint { get; set; }

            /// <summary>
            /// Determines, if this channel needs to be reset on OBVOBEX commissioning
            /// </summary>
            public bool? ResetOnObvobexCommissioning { get; set; }

            /// <summary>
            /// NameParameter can be used to set the name of the channel.
            /// It is possible to set a string constant or to use a link to a 
            /// device parameter with the $(parameter) syntax.
            /// If no constant or link is given by the attribute or no device
            /// is found the field will be set with the name of the xml element.
            /// </summary>
            public string NameParameter { get; set; }

            /// <summary>
            /// Description of the channel.
            /// This parameter may represent a description name or the name
            /// of the channel from db.OBVOBEX.tblDataPointGroup.Name which is an
            /// external text and can be translated in the management-service.
            /// </summary>
            public string Description { get; set; }

            /// <summary>
            /// Provides the default read datapoint index to be used
            /// for services like e.g. timer which refer a channel.
            /// If set to 1 it provides a direct data sending instead
            /// of a evalution.
            /// </summary>
            public int? DefaultDpIndexRead { get; set; }

            /// <summary>
            /// <![CDATA[
            /// Provides the default write datapoint index to be used
            /// for services like e.g. timer which refer a channel.
            /// If set to 1 it provides a direct data sending instead
            /// of a evalution.
            /// ]]>
            /// </summary>
            public int? DefaultDpIndexWrite { get; set; }

            /// <summary>
            /// Contains a collection of Datapoint declarations
            /// </summary>
            public IEnumerable<DataPoint> DataPoints { get; set; }
        }

        /// <summary>
        /// Business object (Domain Model) for serializing and deserializing XML data
        /// </summary>
        public class AlarmComponent
        {
            /// <summary>
            /// NameParameter can be used to set the name of the static alraom component.
            /// It is possible to set a string constant or to use a link to a 
            /// device parameter with the $(parameter) syntax.
            /// If no constant or link is given by the attribute or no device
            /// is found the field will be set with the name of the xml element.
            /// </summary>
            public string NameParameter { get; set; }

            /// <summary>
            /// Description of the device.
            /// This parameter may represent a description name or the name of
            /// the deviceorder from db.OBVOBEX.tblDevice.DescriptionName which is
            /// an external text and can be translated in the management-service.
            /// </summary>
            public string Description { get; set; }

            /// <summary>
            /// The name of the alarm component.
            /// This is used as entity display name
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            /// The type of the alarm component.
            /// </summary>
            public string TypeUrn { get; set; }

            /// <summary>
            /// The "system" to which the alarm component belongs (KNX, ModBus)
            /// </summary>
            public SystemTypeEnum SystemType { get; set; }

            /// <summary>
            /// Determines, if this alarm component needs to be reset on OBVOBEX commissioning
            /// </summary>
            public bool? ResetOnObvobexCommisioning { get; set; }
        }

        /// <summary>
        /// Business object (Domain Model) for serializing and deserializing XML data
        /// </summary>
        public class StaticAlarmComponent
        {
            /// <summary>
            /// NameParameter can be used to set the name of the static alraom component.
            /// It is possible to set a string constant or to use a link to a 
            /// device parameter with the $(parameter) syntax.
            /// If no constant or link is given by the attribute or no device
            /// is found the field will be set with the name of the xml element.
            /// </summary>
            public string NameParameter { get; set; }

            /// <summary>
            /// Description of the device.
            /// This parameter may represent a description name or the name of
            /// the deviceorder from db.OBVOBEX.tblDevice.DescriptionName which is
            /// an external text and can be translated in the management-service.
            /// </summary>
            public string Description { get; set; }

            /// <summary>
            /// The name of the static alarm component.
            /// This is used as entity display name
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            /// The type of the static alarm component.
            /// </summary>
            public string TypeUrn { get; set; }

            /// <summary>
            /// Defines the alarm component start ID.
            /// </summary>
            public int? StartId { get; set; }

            /// <summary>
            /// Describes, how to interpret the startId of the current Component. 
            /// Defaults to what the hosting device is defined as.
            /// </summary>
            public string StartIdType { get; set; }

            /// <summary>
            /// Definition of the alarm component index.
            /// </summary>
            public int? Index { get; set; }

            /// <summary>
            /// Bool that controls if a static alarm component is enable or disabled.
            /// </summary>
            public bool? Enable { get; set; }

            /// <summary>
            /// Bool that controls if a static alarm component is visible or invisible.
            /// </summary>
            public bool? Visible { get; set; }

            /// <summary>
            /// Defines how often the static alarm component is instantiated in the device .
            /// </summary>
            public int? Count { get; set; }

            /// <summary>
            /// Defines the shift in the channel id increment style between two static components instances inside 
            /// an device. The default value is 1.
            /// 
            /// The id range id's of a channel instance inside the device are calculated based on the subcomponent 
            /// offset for subcomponents within the device.
            /// 
            /// If a channel type is embedded in a static component which has a count greater than one, datapoint
            /// id ranges may overlap. ID ranges between channels within the component type are shifted by the 
            /// CHANNEL_ID_RANGE defined in the component.
            /// 
            /// For overlapping static components this id shift is not given. 
            /// So by default overlapping ID ranges would be generated.
            /// 
            /// If for ethernet and similar cases the ID's must be incremented by a larger
            /// value (e.g. 65536) there is a need to shift static component ids by an according
            ///  amount so that no overlapping of channel ranges occurs.
            /// 
            /// </summary>
            public int? IdIntervalOffset { get; set; }

            /// <summary>
            /// Hint for the toolkit about how to represent the datapoint
            /// </summary>
            public ObvobexHintEnum? ObvobexHint { get; set; }

            /// <summary>
            /// Determines, if this static alarm component needs to be reset on OBVOBEX commissioning
            /// </summary>
            public bool? ResetOnObvobexCommisioning { get; set; }
        }
    }
}
