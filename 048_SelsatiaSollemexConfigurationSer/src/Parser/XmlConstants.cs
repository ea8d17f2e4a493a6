/*
 * Central list of element, attribute and value names used when reading and writing configuration
 * XML and Atom syndication data, so that parsers share one spelling for each name.
 */
using System.Xml.Linq;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Parser
{
  public class XmlConstants
  {
    #region Constants

    public const string Association = "Association";

    public const string AssociationEnd = "End";

    public const string Associations = "Associations";

    /// <summary>
    /// Author, Created, LastModified, EntityId and EntityName are the nodes that EntityParserBase
    /// reads and writes for every entity.
    /// </summary>
    public const string Author = "Author";

    public const string BuildInType = "BuildInType";

    public const string CacheTimeout = "CacheTimeout";

    public const string Capability = "Capability";

    public const string CapabilityVersions = "Versions";

    /// <summary>
    /// Category holds the short form "cat"; CategoryFull holds the spelled-out name.
    /// </summary>
    public const string Category = "cat";

    public const string CategoryFull = "category";

    public const string Changed = "Changed";

    public const string ChannelId = "ChannelId";

    public const string ChannelType = "ChannelType";

    public const string ChannelTypeUrn = "ChannelTypeUrn";

    public const string Color = "Color";

    public const string Comment = "Comment";

    public const string CommissioningAction = "CommissioningAction";

    public const string CommissioningItemRootNode = "CommissioningItem";

    public const string ComponentId = "ComponentId";

    public const string ComponentTypeUrn = "TypeUrn";

    public const string Configuration = "Configuration";

    /// <summary>
    /// The lower-case names such as content, entry, link, title, subtitle, id and updated match
    /// Atom element names; the capitalised names are configuration XML names.
    /// </summary>
    public const string Content = "content";

    public const string Created = "Created";

    public const string DataModelVersion = "DataModelVersion";

    /// <summary>
    /// DataPointId ("Id") and Id ("id") differ only in case, and XML names are case-sensitive, so
    /// they match different nodes.
    /// </summary>
    public const string DataPointId = "Id";

    public const string DataPointTypeUrn = "DataPointTypeUrn";

    public const string DataPointValue = "DataPoint";

    public const string DefaultGateway = "DefaultGateway";

    public const string DefaultValue = "DefaultValue";

    public const string DefaultValueInit = "DefaultValueInit";

    /// <summary>
    /// Deletable is "removable" while Removable is "Removable"; they differ in case and are not
    /// interchangeable.
    /// </summary>
    public const string Deletable = "removable";

    public const string DeviceId = "DeviceId";

    public const string DeviceType = "DeviceType";

    public const string Dhcp = "DHCP";

    public const string Edit = "edit";

    public const string Enabled = "Enabled";

    public const string EntityId = "EntityId";

    public const string EntityName = "EntityName";

    public const string Entry = "entry";

    /// <summary>
    /// GetETag reads this name as an element extension in the configuration namespace.
    /// </summary>
    public const string Etag = "etag";

    public const string EventAlways = "EventAlways";

    public const string EventOperation = "EventOperation";

    public const string FirmwareVersion = "FirmwareVersion";

    public const string Format = "Format";

    /// <summary>
    /// ObvobexVersion and Version share the value "Version", so the string alone cannot tell which
    /// one a caller meant.
    /// </summary>
    public const string ObvobexVersion = "Version";

    public const string Href = "href";

    public const string Id = "id";

    public const string IdObject = "IdObject";

    /// <summary>
    /// IsEditable is static readonly rather than const. It cannot be used as a switch case label or
    /// attribute argument, and other assemblies read it at run time instead of embedding the value.
    /// </summary>
    public static readonly string IsEditable = "IsEditable";

    public const string Index = "Index";

    public const string InputDataPoints = "InputDataPoints";

    public const string IpAddress = "IpAddress";

    public const string IpConfigWasSet = "IpConfigWasSet";

    public const string IpConfigurationLastChanged = "IpConfigLastChanged";

    public const string IsPhysicalDevice = "IsPhysicalDevice";

    public const string Key = "Key";

    public const string LastChanged = "LastChanged";

    public const string LastDownload = "LastDownload";

    public const string LastModified = "LastModified";

    public const string LastUniqueUserId = "LastUniqueUserId";

    public const string LastValue = "LastValue";

    public const string Link = "link";

    public const string LogicalDeviceId = "LogicalDeviceId";

    public const string LogicalDeviceName = "LogicalDeviceName";

    public const string LogicalName = "LogicalName";

    public const string MacAddress = "MacAddress";

    public const string Max = "Max";

    public const string MaxLen = "MaxLen";

    public const string Min = "Min";

    public const string OutputDataPoints = "OutputDataPoints";

    public const string Parameter = "Parameter";

    /// <summary>
    /// ParameterSet and Parameters both hold "Parameters" and so name the same node.
    /// </summary>
    public const string ParameterSet = "Parameters";

    public const string Parameters = "Parameters";

    public const string Password = "Password";

    public const string PhysicalDeviceId = "PhysicalDeviceId";

    public const string PinCode = "PinCode";

    public const string PollingInterval = "PollingInterval";

    public const string PropertyStoreChannelUrn = "PropertyStoreChannelUrn";

    public const string Published = "Published";
    
    /// <summary>
    /// Holds "qname", not the spelled-out name.
    /// </summary>
    public const string QualifiedName = "qname";

    public const string ReadOperation = "ReadOperation";

    public const string Rel = "rel";

    public const string Removable = "Removable";

    public const string Resolution = "Resolution";

    public const string RestDataModel = "RestDataModel";

    /// <summary>
    /// Edit and Self equal two of the link relations that SyndicationItemExtensions accepts;
    /// SelfUrl is a separate name.
    /// </summary>
    public const string Self = "self";
        
    public const string SelfUrl = "selfurl";

    public const string Set = "Set";

    public const string SizeInBit = "SizeInBit";

    public const string SmartIndex = "SmartIndex";

    public const string SubTitle = "subtitle";

    public const string SubnetMask = "SubnetMask";

    public const string Subtype = "Subtype";

    public const string SystemType = "SystemType";

    public const string Term = "term";

    public const string Tilesize = "Tilesize";

    public const string Title = "title";

    /// <summary>
    /// Type ("type") and TypedElementType ("Type") differ only in case.
    /// </summary>
    public const string Type = "type";

    /// <summary>
    /// A media type value, not a node name.
    /// </summary>
    public const string TypeContent = "application/xml";

    public const string TypedElementType = "Type";

    public const string UISortIndex = "UISortIndex";

    public const string Uaid = "uaid";

    public const string UiType = "UiType";

    public const string Uid = "uid";

    public const string UniqueUserId = "UniqueUserId";

    public const string Unit = "Unit";

    public const string Updated = "updated";

    public const string Uri = "Uri";

    public const string Urn = "Urn";

    public const string UserId = "UserId";

    public const string UserRole = "Role";

    public const string Value = "Value";

    public const string ValueSubType = "ValueSubType";

    public const string ValueSubTypeUrn = "ValueSubTypeUrn";

    public const string ValueType = "ValueType";

    public const string ValueTypeUrn = "ValueTypeUrn";

    public const string Version = "Version";

    public const string Visible = "Visible";

    public const string WriteOperation = "WriteOperation";

    /// <summary>
    /// The reserved attribute name for namespace declarations.
    /// </summary>
    public const string XmlNs = "xmlns";

    public const string HardwareId = "HardwareId";

    /// <summary>
    /// Unlike the string constants, this is an XNamespace, so the + operator combines it with a
    /// local name to form a namespaced XName.
    /// </summary>
    public static readonly XNamespace AtomNamespace = "http://www.w3.org/2005/Atom";

    #endregion
  }
}
