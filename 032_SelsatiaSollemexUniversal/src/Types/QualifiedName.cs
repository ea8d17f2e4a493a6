/*
 * Names the collections, associations and foreign urn kinds of project data as one enum, whose
 * values are stored in xml and other artifacts and converted through QualifiedNameConverter. Only
 * the last member has an explicit value, so each other member's number is its position counted
 * from zero. Moving, removing or inserting a member therefore renumbers every member after it. The
 * last member is an alias that shares its number with an earlier member.
 */
using System.ComponentModel;

namespace Selsatia.Sollemex.Universal.Types
{
    /// <remarks>
    /// Do not change existing values, because they are serialized in the xml or other artifacts.
    /// </remarks>
    [TypeConverter(typeof(Converter.QualifiedNameConverter))]
    public enum QualifiedName
    {
        /// <summary>
        /// Numbering starts here: Projects is 0, ProjectParts 1, Devices 2, Channels 3 and
        /// TypedElements 4, and the count carries on through every later line without gaps.
        /// </summary>
        Projects, ProjectParts, Devices, Channels, TypedElements, 
        Images, Attachments, 
        /// <summary>
        /// Colors is 7 because seven members come before it. Several names on one line take
        /// consecutive values just as names on separate lines do.
        /// </summary>
        Colors, 
        ChangeLogs,
        KnxDataPoints, 
        GroupAddresses, 
        ProjectScope, 
        /// <summary>
        /// UserGroups, Groups and Users are 12, 13 and 14, counted on from ProjectScope at 11.
        /// </summary>
        UserGroups, Groups, Users,
        UndoStack,
        ProjectSettings,
        Addresses,
        LogicPages, DeviceTiles, LogicNodes, LogicConnections,
        Applications,
        Logic,
        FileContainers,
        LogicNodeCollection,
        CommissioningItems,
        Roots,
        Files,
        KnxGroupAddressInformations,
        AdditionalInformation,
        InternalDataPoints,
        DeviceDataPoints,
        SceneSets,
        SubDevices,
        Timer,
        ChannelViews,
        ChannelViewTrigger,
        ChannelRefs,
        ChannelRefAndChannelAssociation,
        DatapointViews,
        Profiles,
        Alarm, AlarmConfigFiles, AlarmRoots,
        Components,
        Changes,
        /// <summary>
        /// Association members are plain values like the collections above. Nothing in the enum
        /// sets them apart, so the name is the only distinction.
        /// </summary>
        UsersAndGroupsAssociation, TypedElementsAndDevicesAssociation, TypedElementsAndChannelsAssociation,       
        TypedElementAndVisuMenuItemsAssociation, DeviceDataPointsAndDataPointViewsAssociation, KnxDataPointsAndDataPointViewsAssociation, InternalDataPointsAndDataPointViewsAssociation, ChannelAndVisuMenuItemsAssociation,
        Zones, Trades, Locations,
        TypedElementsAndZonesAssociation, ComponentsAndDeviceAssociation, ComponentAndChannelsAssociation, ComponentsAndTypedElementAssociation,
        AlarmSystemRules, AlarmSystemRuleTargets, AlarmSystemRulesAndTargetAssociation,
        AlarmSystemRule2TargetsAssociationCollection, AlarmSystemRulesAndAlternativeTargetAssociation,
        AlarmSystemRule2AlternativeTargetsAssociationCollection,
        FireAlarmSecurityAreas, MedicalAlarmSecurityAreas, PanicAlarmSecurityAreas, VitalAlarmSecurityAreas,
        Fire2SecAreas, Medical2SecAreas, Panic2SecAreas, Vital2SecAreas,
        Rights, ProfileRights, ZoneRights, Rights2Users, Rights2Groups, Rights2Profiles,
        Functions, ChannelViewsToChannels,
        Profile2User,
        AssocRules, AssocRulesAlternate,
        ChannelViewsToFunctionTimerChannels, TradesAndChannelViewsAssociation, SecurityAreas, LocationsAndChannelViewsAssociation, ProfilesAndChannelViewsAssociation, Rights2Zones,
        TradeChannelViews, LocationChannelViews, ProfileChannelViews, FunctionTimerChannels,
        ChannelViewsToPhysicalDevices,
        GenericComponents, GenericSubComponents, GenericComponentsAndTypedElementAssociation, GenericSubComponentsAndTypedElementAssociation,
        Firmwares, Licenses, DeviceCommissioningStates,
        UserChannelViewAssociation,
        ApplyChangedPassword, ApplyChangedPasswordAssociation,
        CommissioningSnapshots,
        ProjectZips,
        ChannelConnectors, ChannelConnectorToChannelAssociation, ChannelConnectorToChannelMappingAssociation,
        ChannelMapping2DeviceAssociation, ChannelMapping2ChannelAssociation, ChannelMappingDeviceDatapointsAssociation, ChannelMappingKNXDatapointsAssociation, Channels2SensorVisualizations, ChannelMappings,
        ChannelMapping2ChannelViewAssociation,
        ComponentChannelToSensorVisualizationAssociation, SensorVisualizationToComponentChannelAssociation,
        DualTecArtifacts,
        AssistantStates,
        ChannelMappingDatapointviews,
        /// <summary>
        /// These Obsolete members stay in place because deleting any of them would lower the value
        /// of every member after it. Stored data written with the old numbers would then read back
        /// as different names.
        /// </summary>
        Obsolete, ObsoleteSecurity, ObsoleteCompany, ObsoleteEmployees, ObsoleteObject, ObsoleteCompanies, ObsoletePersons, ObsoleteContatcs, ObsoleteLiabilities, ObsoleteDataPointContainers, ObsoleteVisuEditor, ObsoleteVisuCommissioning, ObsoleteDataModels, ObsoleteVisuFileContainers, ObsoleteVisuFiles, ObsoleteMenuElementItems, ObsoleteVisuProfiles,
        Association,
        Device,
        CreatedBy,
        Parameter,
        Location,
        Function,
        AlarmComponent,
        GenericComponent,
        GenericSubComponent,
        LocationHasZone,
        LocationOfDevice,
        FullAccessRight,
        HasAccessTo,
        NeededSecurityClearance,
        Node,
        ComponentSubComponent,
        /// <summary>
        /// Collections and associations of older project data that the import's upgrade steps read.
        /// </summary>
        ApplicationSettings, SystemSettings, UserCredentials, Version, ProjectLocationCollection, ASSOC_SECAREA_RIGHT_BGGRUENID, ASSOC_USER_SECAREADEFPERM_RIGHT_BGGRUENID, ButtonIncludesChannel, CFUNCTIONSENSORCHANNEL, CPHYSICALDEVICELOCATION, ChannelRelatedToDevice, ChannelSchutzFenster2Wind, ExtensionBuilding, ExtensionChannel, ExtensionFunction, ExtensionLocation, ExtensionRoom, FunctionViewsAssignToChannelGroup, FunctionViewsEventFunctionGroup, SystemIncludesChannelGuid, VisualizationUserFunction, Z2TeNotEnterprise,
        /// <summary>
        /// Members after the older-data block keep counting on from it. A new member therefore
        /// belongs at the end of the implicit sequence, not between existing members.
        /// </summary>
        Actions, Indicators, DeviceActuatorAssociation, DpaAssignment, LockComponentIntoBuilding,
        // Foreign urn kinds of the visualization's data point views and generic functions (Sollemex.Modules.Visualization models)
        Datapoint, DataPointInterface, GdsExtension, GdsFunction,
        // Collections and associations that the commissioning's merge and clean-up read (Sollemex.Core.Commissioning)
        NamespaceDataPointCtcExtended, NamespaceDataPointCtcInput, NamespaceDataPointCtcOutput, ChannelNode, ChannelRelation, ElementRelation, FunctionLocationRelation, FunctionRelation, SettingRelation, ComProgrammingWizardDeviceBinaries, FunctionId, HasDataPoints, HasTransmittingFunction, UsesReceivingFunction, RootNoHash, Unknown, VdPeChanV,
        // Default associations of a new alarm sub-device (and its two outputs) with a security area (Sollemex.Modules.AlarmSystem)
        U3GControlSystem_AlarmDevice_AlarmDevice_AlarmDevice_SecurityArea_2_ContainedInSubAlarmDeviceInSecurityAreaModel,
        /// <summary>
        /// Output_1 and Output_2 are separate members with consecutive values, so each of the
        /// sub-device's two outputs has its own stored number.
        /// </summary>
        U3GControlSystem_AlarmDevice_Output_1_Output_1_SecurityArea_2_TargetsInSubAlarmDeviceOutput_1InSecurityAreaModel,
        U3GControlSystem_AlarmDevice_Output_2_Output_2_SecurityArea_2_TargetsInSubAlarmDeviceOutput_2InSecurityAreaModel,
        // Association kind of logic gates in device packages (Sollemex.Modules.SelsatiaDevice PackageDefinitionProvider)
        ASSOCIATION_TYPE_LOGIC_GATE,
        // Foreign urn kind of a channel mapping's feature types (Sollemex.Modules.SyriTro ChannelMappingModel)
        FeatureTypes,
        // Collections of the older visualization editor (Sollemex.VisuModule.Editor): a menu item's child items, the visu generator application's client settings, devices, files and static content, the editor's application container
        ItemList, VisuModule_ClientSettings, VisuModule_ClientSettings_Devices, VisuModule_Files, VisuModule_StaticContent, Selsatia_Sollemex_VisuModule_Editor_Contracts_Public_VisuEditorApplicationContainer,
        /// <summary>
        /// VisuEditor takes ObsoleteVisuEditor's number instead of a new one, so both names stand
        /// for the same stored value, and Enum.ToString may return either name for it. An implicit
        /// member placed after this line would count on from ObsoleteVisuEditor and take the same
        /// value as ObsoleteVisuCommissioning, so any new member has to go above this line.
        /// </summary>
        VisuEditor = ObsoleteVisuEditor
    };
}
