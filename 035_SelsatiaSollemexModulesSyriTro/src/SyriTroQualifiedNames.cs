using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.SyriTro
{
    // The collections and associations this module reads and writes, under the names its files give them; each is
    // the QualifiedName of the collection or association that holds them. An association that its files also read as
    // a child collection is named after that collection.

    /// <summary>Channel mappings: the project's collection and a mapping's associations.</summary>
    internal static class RelationConstants
    {
        public const QualifiedName ChannelMapping = QualifiedName.ChannelMappings;
        public const QualifiedName ChannelMappingToChannel = QualifiedName.ChannelMapping2ChannelAssociation;
        public const QualifiedName ChannelMappingToChannelview = QualifiedName.ChannelMapping2ChannelViewAssociation;
        public const QualifiedName ChannelMappingToDatapointview = QualifiedName.ChannelMappingDatapointviews;
        public const QualifiedName ChannelMappingToDevice = QualifiedName.ChannelMapping2DeviceAssociation;
    }

    /// <summary>Channel connectors: the project's collection and a connector's associations with channels and channel mappings.</summary>
    internal static class Classifications
    {
        public const QualifiedName Class_ChannelConnector = QualifiedName.ChannelConnectors;
        public const QualifiedName Association_ChannelConnector = QualifiedName.ChannelConnectorToChannelAssociation;
        public const QualifiedName Association_ChannelConnectorToVirtualChannel = QualifiedName.ChannelConnectorToChannelMappingAssociation;
    }

    internal static class OneModuleServiceNames
    {
        public const QualifiedName ChannelToChannelConnector = QualifiedName.ChannelConnectorToChannelAssociation;
    }

    internal static class ServicesModuleServiceNames
    {
        public const QualifiedName Channel = QualifiedName.Channels;
        public const QualifiedName ChannelMappingAssociation = QualifiedName.ChannelMapping2DeviceAssociation;
    }

    /// <summary>Data point views: a function's collection and a view's associations with the three kinds of data points.</summary>
    internal static class ModelNamespace
    {
        public const QualifiedName DataPointViews = QualifiedName.DatapointViews;
        public const QualifiedName Datapoint = QualifiedName.KnxDataPointsAndDataPointViewsAssociation;
        public const QualifiedName Devicedatapoint = QualifiedName.DeviceDataPointsAndDataPointViewsAssociation;
        public const QualifiedName Internaldatapoint = QualifiedName.InternalDataPointsAndDataPointViewsAssociation;
        public const QualifiedName Devices = QualifiedName.ChannelViewsToPhysicalDevices;
    }

    internal static class ParentQualifiedNames
    {
        public static class FunctionModel
        {
            public const QualifiedName Channels = QualifiedName.ChannelViewsToChannels;
            public const QualifiedName ReferencedChannels = QualifiedName.ChannelViewsToFunctionTimerChannels;
        }

        public static class ComponentModel
        {
            public const QualifiedName PlacedWithinBuildingObject = QualifiedName.ComponentsAndTypedElementAssociation;
            public const QualifiedName Channels = QualifiedName.Channels;
        }

        public static class SubDevice
        {
            public const QualifiedName Components = QualifiedName.Components;
        }
    }

    internal static class FunctionIds
    {
        public const QualifiedName FunctionToModel = QualifiedName.ChannelViewsToChannels;
    }

    internal static class TypeConstants
    {
        public const QualifiedName PhysicalDevice = QualifiedName.ChannelMapping2DeviceAssociation;

        public static class DualTec
        {
            public const QualifiedName Actuator = QualifiedName.ChannelMapping2ChannelAssociation;
        }
    }

    /// <summary>Sensor visualizations: functions that show a sensor channel.</summary>
    internal static class TypeReferences
    {
        public const QualifiedName ChannelProxyOfFUNCTION = QualifiedName.ComponentChannelToSensorVisualizationAssociation;
        public const QualifiedName ProxiedBySENSOR = QualifiedName.SensorVisualizationToComponentChannelAssociation;
        public const QualifiedName ParentENUB = QualifiedName.Channels2SensorVisualizations;
        public const QualifiedName HostsDEVICE = QualifiedName.TypedElementsAndDevicesAssociation;
    }

    internal static class SchemaIds
    {
        public static class App
        {
            public const QualifiedName File = QualifiedName.Files;
        }

        public static class Link
        {
            public const QualifiedName HasApp = QualifiedName.Applications;
        }
    }

    /// <summary>The project's collections of settings, devices, applications and files, and their children.</summary>
    internal static class ParameterSetId
    {
        public const QualifiedName ProjectSettingsSetId = QualifiedName.ProjectSettings;
        public const QualifiedName DeviceParameterSetId = QualifiedName.Devices;
        public const QualifiedName SubDeviceId = QualifiedName.SubDevices;
        public const QualifiedName ComponentId = QualifiedName.Components;
        public const QualifiedName ApplicationParameterSetId = QualifiedName.Applications;
        public const QualifiedName DefaultFileParameterSetId = QualifiedName.Files;
    }

    internal static class GdsRef
    {
        public const QualifiedName Channel = QualifiedName.Channels;
    }

    internal static class DomainType
    {
        public const QualifiedName ChannelMapping = QualifiedName.ChannelMappings;
    }

    /// <summary>Slot connections of consumers with channels and channel mappings, and the project's functions.</summary>
    internal static class NamingConvention
    {
        public static class Association
        {
            public const QualifiedName SlotConnectableChannelToChannelAssociationType = QualifiedName.Channels;
            public const QualifiedName SlotConnectableChannelToChannelMappingAssociationType = QualifiedName.ChannelMappings;
            public const QualifiedName ProjectToChannelviewAssociationType = QualifiedName.ChannelViews;
        }
    }
}
