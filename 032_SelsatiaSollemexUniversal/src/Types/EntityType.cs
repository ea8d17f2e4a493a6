/*
 * Kinds of entity in project data, converted by EntityTypeConverter. No member has an explicit
 * number, so each value is the member's position in the list; inserting, removing or reordering a
 * member changes the numbers of all members after it, which matters wherever a numeric value is
 * stored or compared.
 */
using System.ComponentModel;
using Selsatia.Sollemex.Universal.Converter;

namespace Selsatia.Sollemex.Universal.Types
{
    [TypeConverter(typeof(EntityTypeConverter))]
    public enum EntityType
    {
        /// <summary>
        /// Project is member zero, so an unassigned EntityType reads as Project and not as NotSet,
        /// None, Undefined or Unknown.
        /// </summary>
        Project,
        ServiceDocument,
        ProjectPart,
        Device,
        Channel,
        ChangesEvent,
        ChangeLog,
        TypedElement,
        ProjectScope,
        UserGroup,
        User,
        /// <summary>
        /// NotSet, None, Undefined and Unknown are separate members with different numbers, so a
        /// test against one of them does not match the others.
        /// </summary>
        NotSet,
        UndoStack,
        ProjectSetting,
        LogicPage,
        DeviceTile,
        LogicNode,
        LogicConnection,
        Application,
        Logic,
        FileContainer,
        File,
        KnxDataPoint,
        KnxGroupAddressInformation,
        InternalDataPoint,
        DeviceDataPoint,
        ChannelView,
        ChannelRef,
        DatapointView,
        Alarm,
        Component,
        AlarmSystemRule,
        AlarmSystemRuleTarget,
        Right,
        GenericComponent,
        GenericSubComponent,
        Address,
        DeviceCommissioningState,
        CommissioningSnapshot,
        ChannelConnector,
        ChannelMapping,
        AssistantState,
        GroupAddress,
        Timer,
        CommissioningItem,
        VisuFileContainer,
        VisuProfile,
        Association,
        None,
        Content,
        Undefined,
        Zone,
        UserType,
        SecurityGroup,
        DataPoint,
        RuleInstanceCode,
        ApplicationSettings,
        SystemSettings,
        Function,
        FunctionDatapoint,
        Role,
        Room,
        Trade,
        // Entity kinds of device project data that the commissioning's merge reads (Sollemex.Core.Commissioning)
        Unknown, BusinessElement, FunctionalLocation, Settings, CollectiveScene, DevicesDataPoint, Functions, GdsDataPoint, GenericActuator, GenericDeviceActuator, GenericDeviceSensor, GenericSensor, Obvobex, SubScene, Users, CompositeDatapoint, SatelliteCompositeDatapoint, ConnectionConfiguration,
        // Wireless alarm components (Sollemex.Modules.AlarmSystem parsers)
        AlarmComponent,
        // The system entity, root object of the project data on a device (Sollemex.Core.Commissioning hashing)
        System,
        // The older visualization editor's menu entries and root model (Sollemex.VisuModule.Editor)
        MenuItemView, Visu
    }
}
