using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels
{
  /// <summary>
  /// Raw type for types.xml of a device plug in
  /// </summary>
  public class RawDefinitionsModel
  {
    /// <summary>
    /// Definitions found inside of Alarm definitions xml
    /// </summary>
    public IEnumerable<AlarmComponent> AlarmComponents { get; internal set; }

    /// <summary>
    /// Components of this device
    /// </summary>
    public IEnumerable<Component> Components { get; internal set; }

    /// <summary>
    /// Channels that are used inside the device and sub components
    /// </summary>
    public IEnumerable<Channel> Channels { get; internal set; }

    /// <summary>
    /// Channel templates that are used inside the device and sub components
    /// </summary>
    public IEnumerable<ComponentChannelTemplate> ChannelTemplates { get; internal set; }

    /// <summary>
    /// Data points used inside of channels
    /// </summary>
    public IEnumerable<DataPoint> DataPoints { get; internal set; }

    /// <summary>
    /// Grouping value enums that are referenced in DataPoints
    /// </summary>
    public IEnumerable<Value> Values { get; internal set; }

    /// <summary>
    /// Data point recommendation type, which defines the available values for a DataPoint
    /// </summary>
    public IEnumerable<SubType> SubTypes { get; internal set; }

    /// <summary>
    /// Model that represents an Alarm component inside of types.xml
    /// </summary>
    public class AlarmComponent
    {
      /// <summary>
      /// The id of the component.
      /// </summary>
      public string Urn { get; internal set; }

      /// <summary>
      /// The name of the component.
      /// </summary>
      public string Name { get; internal set; }

      /// <summary>
      /// Channels (collection)
      /// </summary>
      public IEnumerable<AlarmComponentChannel> Channels { get; internal set; }
    }

    /// <summary>
    /// Alarmcomponent channel business object
    /// </summary>
    public class AlarmComponentChannel
    {
      /// <summary>
      /// The name of the channel.
      /// </summary>
      public string Name { get; internal set; }

      /// <summary>
      /// The FieldType of the AlarmComponentChannel
      /// </summary>
      public string FieldType { get; internal set; }

      /// <summary>
      /// The type of the channel.
      /// </summary>
      public string FieldHandlerName { get; internal set; }

      /// <summary>
      /// The type of the assigned alarm component channel.
      /// </summary>
      public string TypeUrn { get; internal set; }

      /// <summary>
      /// Bool that controls if AlarmComponentChannel is enable or disabled.
      /// </summary>
      public bool? Enable { get; internal set; }

      /// <summary>
      /// Bool that controls if AlarmComponentChannel is visible or invisible.
      /// </summary>
      public bool? Visible { get; internal set; }

      /// <summary>
      /// This method provides an optional parameter (xml-attribute: count="""),
      /// which is used to allow the use of the same DataPointGroup multiple times.
      /// </summary>
      public int? Count { get; internal set; }

      /// <summary>
      /// NameParameter can be used to set the field name of the alarm component channel.
      /// </summary>
      public IEnumerable<string> NameParameter { get; internal set; }
    }

    /// <summary>
    /// Host class that holds a parameter collection
    /// </summary>
    public class ParameterHost
    {
      /// <summary>
      /// Provides the individual parameters as defined in the xml definition file.
      /// </summary>
      public IEnumerable<IRawParameterModelBase> Parameter { get; internal set; }
    }

    /// <summary>
    /// Host class that holds a parameter collection AND subsets of those
    /// </summary>
    public class ParameterCollectionsHost : ParameterHost
    {
      /// <summary>
      /// Parameter sets as defined in the xml definition file.
      /// </summary>
      public IEnumerable<IRawParameterSet> ParameterSets { get; internal set; }
    }

    /// <summary>
    /// Base class for component and subcomponent
    /// </summary>
    // ReSharper disable once InconsistentNaming
    public class ComponentBase : ParameterCollectionsHost
    {
      /// <summary>
      /// The name of the Component.
      /// </summary>
      public string Name { get; internal set; }

      /// <summary>
      /// The Urn of the Component.
      /// </summary>
      public string Urn { get; internal set; }

      /// <summary>
      /// Default device type serial number.
      /// </summary>
      public int? DefaultIcon { get; internal set; }

      /// <summary>
      /// Estimated configuration duration in milliseconds
      /// </summary>
      public int? ConfEstMilliSec { get; internal set; }

      /// <summary>
      /// The modeled communication objects that are provided by the component
      /// </summary>
      public IEnumerable<ComponentChannel> Channels { get; internal set; }

      /// <summary>
      /// The modeled communication objects temaplates that are provided by the component
      /// </summary>
      public IEnumerable<ComponentChannelTemplate> ChannelTemplates { get; internal set; }

      /// <summary>
      /// ChannelRefs (collection) for channel component
      /// </summary>
      public IEnumerable<ComponentChannelRef> ChannelRefs { get; internal set; }

      /// <summary>
      /// Definition of component in device restriction regarding component's count (collection)
      /// </summary>
      public IEnumerable<Restriction> Restrictions { get; internal set; }

      /// <summary>
      /// Slotsdefinition for an device
      /// </summary>
      public IRawSlotsDefinitions SlotsDefinitions { get; internal set; }
    }

    /// <summary>
    /// Model that represents mutable Component inside of types.xml
    /// </summary>
    public class Component : ComponentBase
    {
      /// <summary>
      /// sub components of this component (Special collection for adding components)
      /// </summary>
      public IEnumerable<SubComponent> SubComponents { get; internal set; }

      /// <summary>
      /// The BaseTypeUrn of the Component.
      /// </summary>
      public string BaseTypeUrn { get; internal set; }

      /// <summary>
      /// Alarm-type of components
      /// </summary>
      public SystemTypeEnum? SystemType { get; internal set; }

      /// <summary>
      /// If component can be used outside a device (e.g. device)
      /// </summary>
      public bool? Standalone { get; internal set; }
    }

    /// <summary>
    /// Model that represents static subcomponents references of a single component inside of types.xml
    /// </summary>
    public class SubComponent : ComponentBase
    {
      /// <summary>
      /// Type of sub component.
      /// </summary>
      public SubComponentType? Type { get; internal set; }

      /// <summary>
      /// Count of sub components.
      /// </summary>
      public int? Count { get; internal set; }

      /// <summary>
      /// Maximum count of sub components.
      /// </summary>
      public int? Max { get; internal set; }
    }

    /// <summary>
    /// Model that represents a channel inside of types.xml
    /// </summary>
    public class ComponentChannelTemplate : ParameterCollectionsHost
    {
      /// <summary>
      /// The type of the channel.
      /// </summary>
      public string TypeUrn { get; internal set; }

      /// <summary>
      /// Unique Urn for Template
      /// </summary>
      public string TemplateUrn { get; internal set; }

      /// <summary>
      /// The field type of the channel.
      /// </summary>
      public string FieldType { get; internal set; }

      /// <summary>
      /// Template for ComponentChannel FieldType's
      /// </summary>
      public IEnumerable<ChannelDataPointTemplate> DataPoints { get; internal set; }
    }

    /// <summary>
    /// Model that represents a channel inside an types.xml
    /// </summary>
    public class ComponentChannel : ParameterCollectionsHost
    {
      /// <summary>
      /// The name of the channel.
      /// </summary>
      public string Name { get; internal set; }

      /// <summary>
      /// The type of the channel.
      /// </summary>
      public string TypeUrn { get; internal set; }

      /// <summary>
      /// The count of the channels.
      /// </summary>
      public int? Count { get; internal set; }

      /// <summary>
      /// Default device type serial number.
      /// </summary>
      public int? DefaultIcon { get; internal set; }

      /// <summary>
      /// Estimated configuration duration in milliseconds
      /// </summary>
      public int? ConfEstMilliSec { get; internal set; }

      /// <summary>
      /// Name of the device parameter that controls if this channel is enabled or disabled.
      /// </summary>
      public string DependencyParameter { get; internal set; }

      /// <summary>
      /// Condition that controls if the channel is enable or disabled.
      /// </summary>
      public string DependencyCondition { get; internal set; }

      /// <summary>
      /// The template the channel is created from.
      /// </summary>
      public string FromTemplate { get; internal set; }

      /// <summary>
      /// The toolkit datapoint display control type.
      /// </summary>
      public string FieldType { get; internal set; }

      /// <summary>
      /// The SlotId to characterize the usage of slots inside a visible component
      /// </summary>
      public string SlotId { get; internal set; }

      /// <summary>
      /// Definition of the communication objects
      /// </summary>
      public IEnumerable<ChannelDataPointTemplate> DataPoints { get; internal set; }
    }

    /// <summary>
    /// datapoint model of template
    /// </summary>
    public class ChannelDataPointTemplate
    {
      /// <summary>
      /// The ChannelRef uses its own index system, becaues of then logical componentchannel skeleton featute.
      ///
      /// The index represents the datapoint position index used for the groupaddress template numbering.
      ///
      /// <[!CDATA[
      ///Switch-Onoff-DP=set_onoff:$(StartAddressInGroupAddressStyle):1
      ///Switch-OnoffStatus-DP=read_onoff_status:$(StartAddressInGroupAddressStyle):1
      ///Switch-Scene-DP=set_scene:$(StartAddressInGroupAddressStyle):2
      ///Switch-General-Disable-DP=set_disable:$(StartAddressInGroupAddressStyle):3
      ///Switch-General-Disable-Status-DP=read_disable_status:$(StartAddressInGroupAddressStyle):3
      ///]]>
      /// </summary>
      public int? Index { get; internal set; }

      /// <summary>
      /// Type of datapoint.
      /// </summary>
      public string DatapointType { get; internal set; }

      /// <summary>
      /// Default value of datapoint on install mode
      /// </summary>
      public string DefaultValueInit { get; internal set; }

      /// <summary>
      /// Default addtional value that could be used as value input
      /// </summary>
      public string DefaultValue { get; internal set; }

      /// <summary>
      /// Toogles the data storage behavior for datapoints that belong to this channel.
      /// (This does not affect saving or loading behavior - never save/load attributes etc.)
      /// </summary>
      public bool? SaveValue { get; internal set; }
    }

    /// <summary>
    /// Model that represents a channel reference inside of types.xml
    /// </summary>
    public class ComponentChannelRef : ParameterHost
    {
      /// <summary>
      /// The name of the channel.
      /// </summary>
      public string Name { get; internal set; }

      /// <summary>
      /// The base type of the channel.
      /// </summary>
      public string TypeUrn { get; internal set; }

      /// <summary>
      /// The type of the channel.
      /// </summary>
      public string ReferenceTypeUrn { get; internal set; }

      /// <summary>
      /// Default device type serial number.
      /// </summary>
      public int? DefaultIcon { get; internal set; }

      /// <summary>
      /// Estimated configuration duration in milliseconds
      /// </summary>
      public int? ConfEstMilliSec { get; internal set; }

      /// <summary>
      /// The count of the channels.
      /// </summary>
      public int? Count { get; internal set; }

      /// <summary>
      /// Used device parameter to enable or disable the chanel.
      /// </summary>
      public string DependencyParameter { get; internal set; }

      /// <summary>
      /// Parameter value that has to be stored, in order to enable or disable the channel.
      /// </summary>
      public string DependencyCondition { get; internal set; }
    }

    /// <summary>
    /// Extended RawParameterDefaultModel for channel spreading
    /// </summary>
    public class ComponentParameterDefaultModel : RawParameterDefaultModel
    {
      /// <summary>
      /// Estimated configuration duration in milliseconds
      /// </summary>
      public int? ConfEstMilliSec { get; internal set; }
      /// <summary>
      /// Config only when value has changed
      /// </summary>
      public bool? ConfigOnlyWhenChanged { get; internal set; }
    }

    /// <summary>
    /// Extended RawParameterBoolModel for channel spreading
    /// </summary>
    public class ComponentParameterBoolModel : RawParameterBoolModel
    {
      /// <summary>
      /// Estimated configuration duration in milliseconds
      /// </summary>
      public int? ConfEstMilliSec { get; internal set; }
      /// <summary>
      /// Config only when value has changed
      /// </summary>
      public bool? ConfigOnlyWhenChanged { get; internal set; }
    }

    /// <summary>
    /// Extended RawParameterChannelModel for channel spreading
    /// </summary>
    public class ComponentParameterChannelModel : RawParameterChannelModel
    {
      /// <summary>
      /// Estimated configuration duration in milliseconds
      /// </summary>
      public int? ConfEstMilliSec { get; internal set; }
      /// <summary>
      /// Config only when value has changed
      /// </summary>
      public bool? ConfigOnlyWhenChanged { get; internal set; }
    }

    /// <summary>
    /// Extended RawParameterChannelRefModel for channel spreading
    /// </summary>
    public class ComponentParameterChannelRefModel : RawParameterChannelRefModel
    {
      /// <summary>
      /// Estimated configuration duration in milliseconds
      /// </summary>
      public int? ConfEstMilliSec { get; internal set; }
      /// <summary>
      /// Config only when value has changed
      /// </summary>
      public bool? ConfigOnlyWhenChanged { get; internal set; }
    }

    /// <summary>
    /// Extended RawParameterDatapointviewModel for channel spreading
    /// </summary>
    public class ComponentParameterDatapointviewModel : RawParameterDatapointviewModel
    {
      /// <summary>
      /// Estimated configuration duration in milliseconds
      /// </summary>
      public int? ConfEstMilliSec { get; internal set; }
      /// <summary>
      /// Config only when value has changed
      /// </summary>
      public bool? ConfigOnlyWhenChanged { get; internal set; }
    }

    /// <summary>
    /// Extended RawParameterJsonArrayModel for channel spreading
    /// </summary>
    public class ComponentParameterJsonArrayModel : RawParameterJsonArrayModel
    {
      /// <summary>
      /// Estimated configuration duration in milliseconds
      /// </summary>
      public int? ConfEstMilliSec { get; internal set; }
      /// <summary>
      /// Config only when value has changed
      /// </summary>
      public bool? ConfigOnlyWhenChanged { get; internal set; }
    }

    /// <summary>
    /// Extended RawParameterEnumModel for channel spreading
    /// </summary>
    public class ComponentParameterEnumModel : RawParameterEnumModel
    {
      /// <summary>
      /// Estimated configuration duration in milliseconds
      /// </summary>
      public int? ConfEstMilliSec { get; internal set; }
      /// <summary>
      /// Config only when value has changed
      /// </summary>
      public bool? ConfigOnlyWhenChanged { get; internal set; }
    }

    /// <summary>
    /// Extended RawParameterFloatModel for channel spreading
    /// </summary>
    public class ComponentParameterFloatModel : RawParameterFloatModel
    {
      /// <summary>
      /// Estimated configuration duration in milliseconds
      /// </summary>
      public int? ConfEstMilliSec { get; internal set; }
      /// <summary>
      /// Config only when value has changed
      /// </summary>
      public bool? ConfigOnlyWhenChanged { get; internal set; }
    }

    /// <summary>
    /// Extended RawParameterIntegerModel for channel spreading
    /// </summary>
    public class ComponentParameterIntegerModel : RawParameterIntegerModel
    {
      /// <summary>
      /// Estimated configuration duration in milliseconds
      /// </summary>
      public int? ConfEstMilliSec { get; internal set; }
      /// <summary>
      /// Config only when value has changed
      /// </summary>
      public bool? ConfigOnlyWhenChanged { get; internal set; }
    }

    /// <summary>
    /// Extended RawParameterStringModel for channel spreading
    /// </summary>
    public class ComponentParameterStringModel : RawParameterStringModel
    {
      /// <summary>
      /// Estimated configuration duration in milliseconds
      /// </summary>
      public int? ConfEstMilliSec { get; internal set; }
      /// <summary>
      /// Config only when value has changed
      /// </summary>
      public bool? ConfigOnlyWhenChanged { get; internal set; }
    }

    /// <summary>
    /// Extended RawParameterUIntModel for channel spreading
    /// </summary>
    public class ComponentParameterUIntegerModel : RawParameterUIntegerModel
    {
      /// <summary>
      /// Estimated configuration duration in milliseconds
      /// </summary>
      public int? ConfEstMilliSec { get; internal set; }
      /// <summary>
      /// Config only when value has changed
      /// </summary>
      public bool? ConfigOnlyWhenChanged { get; internal set; }
    }

    /// <summary>
    /// Extended RawParameterHeaderModel for channel spreading
    /// </summary>
    public class ComponentParameterHeaderModel : RawParameterHeaderModel { }

    /// <summary>
    /// Extended RawParameterGroupModel for channel spreading
    /// </summary>
    public class ComponentParameterGroupModel : RawParameterGroupModel { }

    /// <summary>
    /// Model that represents a channel inside of types.xml
    /// </summary>
    public class Channel
    {
      /// <summary>
      /// The base type of the channel.
      /// </summary>
      public string BaseTypeUrn { get; internal set; }

      /// <summary>
      /// Default read index that is requested if no explicit read index
      /// is provided.
      /// </summary>
      public int? DefaultReadIndex { get; internal set; }

      /// <summary>
      /// Default write index that is requested if no explicit write index
      /// is provided.
      /// </summary>
      public int? DefaultWriteIndex { get; internal set; }

      /// <summary>
      /// The name of the channel to be displayed in the toolkit
      /// </summary>
      public string EntityName { get; internal set; }

      /// <summary>
      /// The urn of the channel.
      /// </summary>
      public string Urn { get; internal set; }

      /// <summary>
      /// The parameter of the channel.
      /// </summary>
      public IEnumerable<IRawParameterModelBase> Parameters { get; internal set; }

      /// <summary>
      /// The data points of the channel.
      /// </summary>
      public IEnumerable<ChannelDataPoint> DataPoints { get; internal set; }
    }

    /// <summary>
    /// Model that represents the communication objects or so called data points of 
    /// an abstract template channel.
    /// </summary>
    public class ChannelDataPoint
    {
      /// <summary>
      /// Whether the communication object may generate a service request when 
      /// the value is changed. Possible values are:
      /// - Trigger: if the value of the communication object changes then a service request is generated
      /// - No: the value of the communication object is no eventing (no cyclic value sending also)
      /// </summary>
      public string Event { get; internal set; }

      /// <summary>
      /// Corresponds with the selsatia.ObvobexDatapoint.index. It represents a communication object index
      /// that can be compared to those defined inside an ETS-DevicePlugInDescription, when the data point is 
      /// assigned to an ETS communication object (DataPointSet).
      /// </summary>
      public int? Index { get; internal set; }

      /// <summary>
      /// Whether the communication object's transmission is mandatory or not. Possible values are:
      /// - Yes: The communication object must be transmitted, else the device (or its datapoints) is not selectable
      /// - No: The communication object must not necessarily to be transmittedt
      /// </summary>
      public string Mandatory { get; internal set; }

      /// <summary>
      /// Name (Title) of the data point. This parameter may represent a custom name or the name order 
      /// from db.OBVOBEX.tblDataPoint.Name which is an external text and can be translated in the management-service.
      /// 
      /// NOTE: This parameter is optinal that means if it is not set, the handling application can use
      /// the name from the OBVOBEX DB (db.OBVOBEX.tblDataPoint.Name)
      /// </summary>
      public string Name { get; internal set; }

      /// <summary>
      /// Whether the communication object may provide values upon a ValueRead request. Possible values are:
      /// - Enable: reading datapoint is allowed
      /// - Disable: reading datapoint is denied.
      /// </summary>
      public string Read { get; internal set; }

      /// <summary>
      /// Type URN to assign datapoint
      /// </summary>
      public string TypeUrn { get; internal set; }

      /// <summary>
      /// Whether the communication object may accept values upon a ValueWrite request from ETS or not.
      /// Possible values are:
      /// - Enable: writing datapoint is allowed
      /// - Disable: writing datapoint is denied.
      /// </summary>
      public string Write { get; internal set; }
    }

    /// <summary>
    /// Model that represents a data point inside of types.xml
    /// </summary>
    public class DataPoint
    {
      /// <summary>
      /// Description of the datapoint
      /// </summary>
      public string Description { get; internal set; }

      /// <summary>
      /// The Urn of the data point.
      /// </summary>
      public string Urn { get; internal set; }

      /// <summary>
      /// The SubType Urn of the data point.
      /// </summary>
      public string ValueSubtypeUrn { get; internal set; }

      /// <summary>
      /// The value type Urn of the data point.
      /// </summary>
      public string ValueTypeUrn { get; internal set; }

      /// <summary>
      /// Name of the datapoint
      /// </summary>
      public string Name { get; internal set; }
    }

    /// <summary>
    /// Model that represents a value inside of types.xml
    /// </summary>
    public class Value
    {
      /// <summary>
      /// Description of the value.
      /// </summary>
      public string Description { get; internal set; }

      /// <summary>
      /// The Urn of the value.
      /// </summary>
      public string Urn { get; internal set; }

      /// <summary>
      /// Name of the value
      /// </summary>
      public string Name { get; internal set; }

      /// <summary>
      /// Type of the value item. (e. g. integer)
      /// </summary>
      public string ValueType { get; internal set; }
    }

    /// <summary>
    /// Model that represents a sub type inside of types.xml
    /// </summary>
    public class SubType
    {
      /// <summary>
      /// Description of the value.
      /// </summary>
      public string Description { get; internal set; }

      /// <summary>
      /// The Urn of the value.
      /// </summary>
      public string Urn { get; internal set; }

      /// <summary>
      /// Name of the value.
      /// </summary>
      public string Name { get; internal set; }
    }

    /// <summary>
    /// Business object that represents a restriction as stored in 
    /// XML of plugin description
    /// </summary>
    public class Restriction
    {
      /// <summary>
      /// Type of restriction
      /// </summary>
      public RestrictionType? Type { get; internal set; }

      /// <summary>
      /// Unrestricted value independent on dependecies 
      /// </summary>
      public int? Value { get; internal set; }

      /// <summary>
      /// Collection of dependencies
      /// </summary>
      public IEnumerable<Condition> Conditions { get; internal set; }

      /// <summary>
      /// Business object that represents a dependency as stored in 
      /// XML of plugin description
      /// </summary>
      public class Condition
      {
        /// <summary>
        /// Type of dependency
        /// </summary>
        public RestrictionDepedency? Type { get; internal set; }

        /// <summary>
        /// logical operator of subconditions and dependency lines
        /// </summary>
        public DepedencyOperator? Operator { get; internal set; }

        /// <summary>
        /// Collection of dependecy lines
        /// </summary>
        public IEnumerable<Dependency> Dependencies { get; internal set; }

        /// <summary>
        /// Business object that represents a dependency line as stored in 
        /// XML of plugin description
        /// </summary>
        public class Dependency
        {
          /// <summary>
          /// String value of attribute to be dependent on
          /// </summary>
          public string Attribute { get; internal set; }

          /// <summary>
          /// String value of attribute value to be dependent on
          /// </summary>
          public string Value { get; internal set; }
        }
      }
    }
  }
}
