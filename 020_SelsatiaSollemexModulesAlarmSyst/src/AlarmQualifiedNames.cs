using System.Collections.Generic;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.AlarmSystem
{
    /// <summary>
    /// The alarm module's names for the repository's child and association collections, each the collection
    /// of the service's data model (QualifiedName) that holds the entities asked for.
    /// </summary>
    public static class CollectionNames
    {
        public const QualifiedName AlarmSystem_RuleCollection = QualifiedName.AlarmSystemRules;
        public const QualifiedName AlarmSystem_Rules_RuleTargetCollection = QualifiedName.AlarmSystemRuleTargets;
        public const QualifiedName AlarmSystem_Rules_PrimaryTargetCollection = QualifiedName.AlarmSystemRule2TargetsAssociationCollection;
        public const QualifiedName AlarmSystem_Rules_AlternativeTargetCollection = QualifiedName.AlarmSystemRule2AlternativeTargetsAssociationCollection;
    }

    /// <summary>
    /// A rule's primary and alternative target, and the security areas an alert setting names for the first
    /// fire, panic, medical and vital alarm.
    /// </summary>
    public static class AssociationsRegistry
    {
        public const QualifiedName PRIMARY_EAP = QualifiedName.AlarmSystemRule2TargetsAssociationCollection;
        public const QualifiedName SECONDARY_EAP = QualifiedName.AlarmSystemRule2AlternativeTargetsAssociationCollection;
        public const QualifiedName FIRE_ALARM = QualifiedName.FireAlarmSecurityAreas;
        public const QualifiedName PANIC_ALARM = QualifiedName.PanicAlarmSecurityAreas;
        public const QualifiedName MEDICAL_ALARM = QualifiedName.MedicalAlarmSecurityAreas;
        public const QualifiedName VITAL_ALARM = QualifiedName.VitalAlarmSecurityAreas;
    }

    /// <summary>
    /// The manual alarm functions of the control unit, by the security areas they alarm.
    /// </summary>
    public static class Functions
    {
        public const QualifiedName McManualFire = AssociationsRegistry.FIRE_ALARM;
        public const QualifiedName McManualPanic = AssociationsRegistry.PANIC_ALARM;
        public const QualifiedName McManualMedical = AssociationsRegistry.MEDICAL_ALARM;
        public const QualifiedName McManualVital = AssociationsRegistry.VITAL_ALARM;
    }

    /// <summary>
    /// The targets a rule reports to first and as the alternative.
    /// </summary>
    public static class RuleType
    {
        public const QualifiedName RemoteAlarm = AssociationsRegistry.PRIMARY_EAP;
        public const QualifiedName RemoteAlarmAlternative = AssociationsRegistry.SECONDARY_EAP;
    }

    /// <summary>
    /// The child collections of a device or component.
    /// </summary>
    public static class QualifiedNamesForSyriTro
    {
        public const QualifiedName Any = QualifiedName.Channels;
        public const QualifiedName Component = QualifiedName.Components;
    }

    /// <summary>
    /// The children of the project's settings: its system settings and their devices.
    /// </summary>
    public static class GdsModels
    {
        public static class AssociationTypes
        {
            public const QualifiedName GdsObjectProperties = QualifiedName.ProjectSettings;
            public const QualifiedName GdsObjectChildDevice = QualifiedName.Devices;
        }
    }

    /// <summary>
    /// The children of a device: its sub-devices and their components.
    /// </summary>
    public static class DeviceModels
    {
        public static class AssociationTypes
        {
            public const QualifiedName DeviceChildSubDevice = QualifiedName.SubDevices;
            public const QualifiedName DeviceChildComponent = QualifiedName.Components;
            public const QualifiedName AlarmSubDeviceChildComponent = QualifiedName.Components;
        }
    }

    /// <summary>
    /// The collections the alarm module's device data is read from: a sub-device's components, a channel's device
    /// data points, a component's channels, and the locations a device is placed in.
    /// </summary>
    public static class AlarmSystemObjectRootNames
    {
        public const QualifiedName AlarmComponents = QualifiedName.Components;
    }

    public static class DeviceConnectionEnum
    {
        public const QualifiedName AlarmComponentModel = QualifiedName.Components;
    }

    public static class GdsqlNodeTypeUrn
    {
        public const QualifiedName DEVICE_DATAPOINT = QualifiedName.DeviceDataPoints;
    }

    public static class SystemTypeUrn
    {
        public const QualifiedName DevDPA = QualifiedName.DeviceDataPoints;
    }

    public static class QualifiedNameInterpreter
    {
        public const QualifiedName PropertyAddressing = QualifiedName.Channels;
    }

    public static class RelationEdgeTypeUrn
    {
        public const QualifiedName DeviceLocated = QualifiedName.ComponentsAndTypedElementAssociation;
    }

    /// <summary>
    /// The target associations of a rule on the control unit's own hardware: its primary and its alternative target.
    /// </summary>
    public static class AlarmSystemDeviceHardwareTypes
    {
        public static readonly IEnumerable<QualifiedName> Internal = new[] { AssociationsRegistry.PRIMARY_EAP, AssociationsRegistry.SECONDARY_EAP };
    }

    /// <summary>
    /// A security area's position in the arming order; None (0) means it takes no part in it.
    /// </summary>
    public static class ArmingOrders
    {
        public const int None = 0;
    }
}
