// ReSharper disable InconsistentNaming

namespace Selsatia.Sollemex.Core.Export.SensibleDataEraser
{
    /// <summary>
    /// String keys for eraser registrations, each equal to its own property name; the values are
    /// get-only statics set once at type initialisation.
    /// </summary>
    class RegistrationNames
    {
        /// <summary>
        /// User, project, sub-device and alarm-rule-target names come in Personal and Secret pairs;
        /// the remaining names have a single entry each.
        /// </summary>
        public static string UserModelPersonalDataEraser { get; } = "UserModelPersonalDataEraser";
        public static string UserModelSecretDataEraser { get; } = "UserModelSecretDataEraser";
        public static string ProjectModelPersonalDataEraser { get; } = "ProjectModelPersonalDataEraser";
        public static string ProjectModelSecretDataEraser { get; } = "ProjectModelSecretDataEraser";
        public static string SubDeviceModelPersonalDataEraser { get; } = "SubDeviceModelPersonalDataEraser";
        public static string SubDeviceModelSecretDataEraser { get; } = "SubDeviceModelSecretDataEraser";
        public static string AlarmSystemRuleDataEraser { get; } = "AlarmSystemRuleDataEraser";
        public static string AlarmSystemRuleTargetPersonalDataEraser { get; } = "AlarmSystemRuleTargetPersonalDataEraser";
        public static string AlarmSystemRuleTargetSecretDataEraser { get; } = "AlarmSystemRuleTargetSecretDataEraser";
        public static string TypedElementModelDataEraser { get; } = "TypedElementModelDataEraser";
        public static string AddressesModelDataEraser { get; } = "AddressesModelDataEraser";
        public static string SecureDeviceAccessDataEraser { get; } = "SecureDeviceAccessDataEraser";
        /// <summary>
        /// Shares its text with the eraser class in Erasers that replaces DualTec artifact bytes.
        /// </summary>
        public static string DualTecApplicationDataEraser { get; } = "DualTecApplicationDataEraser";
    }
}
