/*
 * Maps between QualifiedName values and their string keys through the System.ComponentModel
 * TypeConverter interface. ConvertFrom lower-cases its input with the supplied culture and looks
 * it up in a fixed switch. On a miss it logs a warning through the class's static log4net logger
 * and returns null. ConvertTo runs a second switch in the opposite direction and throws
 * QualifiedNameConverterException for a value that has no case. Most keys are lower-cased member
 * names, while the association and area-mapping members use short codes; the logger is the only
 * shared state.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;

using Selsatia.Sollemex.Universal.Exceptions;
using Selsatia.Sollemex.Universal.Logging;

using log4net;

namespace Selsatia.Sollemex.Universal.Types
{
    /// <summary>
    /// TypeConvert convert QualifiedName to string
    /// </summary>
    public class QualifiedNameConverter : TypeConverter
    {
        /// <summary>
        /// can convert string to QualifiedName
        /// </summary>
        /// <param name="context">Context</param>
        /// <param name="sourceType">source type</param>
        /// <returns>true or false</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext context, System.Type sourceType)
        {
            // Only string is reported as a convertible source; every other type, and a null
            // sourceType, gives false.
            if (sourceType == typeof(string)) return true;

            // Any non-string source reports false.
            return false;
        }

        /// <summary>
        /// can convert QualifiedName to string
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="destinationType">The target type for converting the enum to.</param>
        /// <returns>True if destination type is QualifiedName else false.</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, System.Type destinationType)
        {
            // The result depends only on destinationType being QualifiedName; context is ignored,
            // and ConvertTo does not read destinationType.
            if (destinationType == typeof(QualifiedName)) return true;

            // Every other destination type reports false.
            return false;
        }

        /// <summary>
        /// convert from string to QualifiedName
        /// </summary>
        /// <param name="context">context</param>
        /// <param name="culture">culture</param>
        /// <param name="value">value as QualifiedName</param>
        /// <returns>string representation</returns>
        [SuppressMessage(
            "Microsoft.Readability",
            "CA1126:UseRelationalOperatorsOrObjectEqualsMethod",
            Justification = "QualifiedName is based on Int32 type")]
        [SuppressMessage(
            "Microsoft.Maintainability",
            "CA1502:AvoidExcessiveComplexity",
            Justification = "Switch Statement for QualifiedName values")]
        [SuppressMessage(
            "Microsoft.Design",
            "CA1062:ValidateArgumentsOfPublicMethods",
            Justification = "everything fine with passed parameters")]
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // This is a direct cast: a non-string value throws InvalidCastException, and a null
            // value passes the cast but then throws NullReferenceException at ToLower.
            var qualifiedName = (string)value;

            // Lower-casing with the supplied culture makes matching case-insensitive, for example
            // "GroupAddresses" becomes "groupaddresses" and returns QualifiedName.GroupAddresses.
            // Every label below is lower case, so a new label containing capitals could never
            // match.
            switch (qualifiedName.ToLower(culture))
            {
                    // Each label must be the exact string that ConvertTo writes for the same
                    // member; otherwise a written value reads back as null.
                    case "projects": 
                        return QualifiedName.Projects;
                    case "projectparts": 
                        return QualifiedName.ProjectParts;
                    case "devices": 
                        return QualifiedName.Devices;
                    case "channels": 
                        return QualifiedName.Channels;
                    case "typedelements": 
                        return QualifiedName.TypedElements;
                    case "images": 
                        return QualifiedName.Images;
                    case "attachments": 
                        return QualifiedName.Attachments;
                    case "security": 
                        return QualifiedName.Security;
                    // "company" and "companies" are separate keys that map to two distinct
                    // members, Company and Companies.
                    case "company": 
                        return QualifiedName.Company;
                    case "employees": 
                        return QualifiedName.Employees;
                    case "objects": 
                        return QualifiedName.Objects;
                    case "companies": 
                        return QualifiedName.Companies;
                    case "customer": 
                        return QualifiedName.Customer;
                    case "persons": 
                        return QualifiedName.Persons;
                    case "colors": 
                        return QualifiedName.Colors;
                    case "contacts": 
                        return QualifiedName.Contacts;
                    case "liabilities": 
                        return QualifiedName.Liabilities;
                    case "knxdatapoints": 
                        return QualifiedName.KnxDataPoints;
                    case "groupaddresses": 
                        return QualifiedName.GroupAddresses;
                    case "knxgroupaddressinformations": 
                        return QualifiedName.KnxGroupAddressInformations;
                    case "changelogs": 
                        return QualifiedName.ChangeLogs;
                    case "projectscope": 
                        return QualifiedName.ProjectScope;
                    // "usergroups" and "groups" are separate keys for two distinct members,
                    // UserGroups and Groups, and neither is an alias of the other.
                    case "usergroups": 
                        return QualifiedName.UserGroups;
                    case "users": 
                        return QualifiedName.Users;
                    case "groups":
                        return QualifiedName.Groups;
                    case "undostack": 
                        return QualifiedName.UndoStack;
                    case "projectsettings": 
                        return QualifiedName.ProjectSettings;

                    case "logicpages":
                        return QualifiedName.LogicPages;

                    case "devicetiles":
                        return QualifiedName.DeviceTiles;
                    case "logicnodes":
                        return QualifiedName.LogicNodes;
                    case "logicconnections":
                        return QualifiedName.LogicConnections;
                    case "datapointcontainers":
                        return QualifiedName.DataPointContainers;
                    case "applications":
                        return QualifiedName.Applications;
                    // Some keys are singular, such as "logic", "timer", "alarm" and
                    // "projectscope", so a key cannot be derived by pluralising the member.
                    case "logic":
                        return QualifiedName.Logic;
                    case "filecontainers":
                        return QualifiedName.FileContainers;

                    case "logicnodecollection":
                        return QualifiedName.LogicNodeCollection;
                    case "commissioningitems":
                        return QualifiedName.CommissioningItems;
                    case "roots":
                        return QualifiedName.Roots;
                    case "files":
                        return QualifiedName.Files;
                    case "gdsknxdatapoints":
                        return QualifiedName.GdsKnxDataPoints;
                    case "additionalinformation":
                        return QualifiedName.AdditionalInformation;

                    case "internaldatapoints":
                        return QualifiedName.InternalDataPoints;
                    case "devicedatapoints":
                        return QualifiedName.DeviceDataPoints;

                    case "scenesets":
                        return QualifiedName.SceneSets;
                    case "timer":
                        return QualifiedName.Timer;
                    case "subdevices":
                        return QualifiedName.SubDevices;

                    case "visueditor":
                        return QualifiedName.VisuEditor;
                    case "channelviews":
                        return QualifiedName.ChannelViews;
                    case "datapointviews":
                        return QualifiedName.DatapointViews;
                    case "visucommissioning":
                        return QualifiedName.VisuCommissioning;
                    case "datamodels":
                        return QualifiedName.DataModels;
                    case "visufilecontainers":
                        return QualifiedName.VisuFileContainers;
                    case "visufiles":
                        return QualifiedName.VisuFiles;
                    case "menuelementitems":
                        return QualifiedName.MenuElementItems;
                    case "visuprofiles":
                        return QualifiedName.VisuProfiles;

                    case "alarm":
                        return QualifiedName.Alarm;
                    case "alarmconfigfiles":
                        return QualifiedName.AlarmConfigFiles;
                    case "alarmroots":
                        return QualifiedName.AlarmRoots;
                    case "components":
                        return QualifiedName.Components;

                    // "changes" sits apart from "changelogs" and maps to its own member, Changes.
                    case "changes":
                        return QualifiedName.Changes;

                    case "zones":
                        return QualifiedName.Zones;

                    // From here the association members use short codes instead of their member
                    // names; each code appears only here and in ConvertTo, so both places must
                    // change together.
                    case "u2g":
                        return QualifiedName.UsersAndGroupsAssociation;
                    
                    case "te2d":
                        return QualifiedName.TypedElementsAndDevicesAssociation;

                    // The key "tech" is used exactly as written, and ConvertTo emits the same
                    // string for TypedElementsAndChannelsAssociation.
                    case "tech":
                        return QualifiedName.TypedElementsAndChannelsAssociation;

                    case "te2c":
                        return QualifiedName.TypedElementsAndChannelViewsAssociation;

                    case "te2z":
                        return QualifiedName.TypedElementsAndZonesAssociation;

                    case "ve2t":
                        return QualifiedName.TypedElementAndVisuMenuItemsAssociation;

                    case "ve2c":
                        return QualifiedName.ChannelAndVisuMenuItemsAssociation;

                    // Three related associations share a "cv2" prefix and differ only in their
                    // last letters, so a mistyped code here would match a neighbouring member or
                    // fall through to null.
                    case "cv2dd":
                        return QualifiedName.DeviceDataPointsAndDataPointViewsAssociation;
                    case "cv2kd":
                        return QualifiedName.KnxDataPointsAndDataPointViewsAssociation;
                    case "cv2id":
                        return QualifiedName.InternalDataPointsAndDataPointViewsAssociation;

                    case "comp2dev":
                        return QualifiedName.ComponentsAndDeviceAssociation;
                    case "comp2ch":
                        return QualifiedName.ComponentAndChannelsAssociation;
                    case "comp2te":
                        return QualifiedName.ComponentsAndTypedElementAssociation;

                    case "alarmsystemruletargets":
                        return QualifiedName.AlarmSystemRuleTargets;
                    case "alarmsystemrules":
                        return QualifiedName.AlarmSystemRules;
                    // The rule-to-target link is present under two keys for two members: "ru2rt"
                    // for the association and "assocruletargets" for the association collection.
                    case "ru2rt":
                        return QualifiedName.AlarmSystemRulesAndTargetAssociation;
                    case "assocruletargets":
                        return QualifiedName.AlarmSystemRule2TargetsAssociationCollection;

                    // The four area mappings use two-letter prefixes with "2sa", while the full
                    // area collections further down use long lower-cased names.
                    case "fi2sa":
                        return QualifiedName.Fire2SecAreas;
                    case "me2sa":
                        return QualifiedName.Medical2SecAreas;
                    case "pa2sa":
                        return QualifiedName.Panic2SecAreas;
                    case "vi2sa":
                        return QualifiedName.Vital2SecAreas;

                    case "firealarmsecurityareas":
                        return QualifiedName.FireAlarmSecurityAreas;
                    case "medicalalarmsecurityareas":
                        return QualifiedName.MedicalAlarmSecurityAreas;
                    case "panicalarmsecurityareas":
                        return QualifiedName.PanicAlarmSecurityAreas;
                    case "vitalalarmsecurityareas":
                        return QualifiedName.VitalAlarmSecurityAreas;

                    // The rights entries pair "rights" for the collection with the short codes
                    // "r2u" and "r2z" for its two mappings.
                    case "rights":
                        return QualifiedName.Rights;

                    case "r2u":
                        return QualifiedName.Rights2Users;

                    case "r2z":
                        return QualifiedName.Rights2Zones;

                // An unknown string, including the empty string, is logged and yields null rather
                // than throwing.
                default:
                    // The warning quotes the original input before lower-casing and uses the
                    // invariant culture for formatting.
                    Log.Warn(
                        string.Format(
                            CultureInfo.InvariantCulture,
                            "Unable to convert '{0}' to QualifiedName enum",
                            qualifiedName));
                    // Callers receive null for an unrecognised key and must handle it themselves.
                    return null;
            }
        }

        /// <summary>
        /// Convert QualifiedName to string
        /// </summary>
        /// <param name="context">context</param>
        /// <param name="culture">culture</param>
        /// <param name="value">value as QualifiedName</param>
        /// <param name="destinationType">destination type</param>
        /// <returns>string representation of qualifedName</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Switch Statement for QualifiedName values")]
        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", Justification = "everything fine with passed parameters")]
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, System.Type destinationType)
        {
            // This is an unboxing cast, so a null value throws NullReferenceException and a boxed
            // object of an unrelated type throws InvalidCastException before the switch.
            var qualifiedName = (QualifiedName)value;

            // This switch is the reverse of the ConvertFrom table. Each output is lower case and
            // is accepted by ConvertFrom unchanged, for example Rights2Users becomes "r2u" and
            // then QualifiedName.Rights2Users.
            switch (qualifiedName)
            {
                   case QualifiedName.Projects : 
                        return "projects";
                    case QualifiedName.ProjectParts : 
                        return "projectparts";
                    case QualifiedName.Devices : 
                        return "devices";
                    case QualifiedName.Channels : 
                        return "channels";
                    case QualifiedName.TypedElements : 
                        return "typedelements";
                    case QualifiedName.Images : 
                        return "images";
                    case QualifiedName.Attachments : 
                        return "attachments";
                    case QualifiedName.Security : 
                        return "security";
                    case QualifiedName.Company : 
                        return "company";
                    case QualifiedName.Employees : 
                        return "employees";
                    case QualifiedName.Companies : 
                        return "companies";
                    case QualifiedName.Customer : 
                        return "customer";
                    case QualifiedName.Persons : 
                        return "persons";
                    case QualifiedName.Colors : 
                        return "colors";
                    case QualifiedName.Objects : 
                        return "objects";
                    case QualifiedName.Contacts : 
                        return "contacts";
                    case QualifiedName.Liabilities : 
                        return "liabilities";
                    case QualifiedName.KnxDataPoints : 
                        return "knxdatapoints";
                    case QualifiedName.GroupAddresses : 
                        return "groupaddresses";
                    case QualifiedName.KnxGroupAddressInformations : 
                        return "knxgroupaddressinformations";
                    case QualifiedName.ChangeLogs : 
                        return "changelogs";
                    // The cases are listed in a different order from ConvertFrom, so compare the
                    // two switches by member name when adding or renaming one.
                    case QualifiedName.Changes : 
                        return "changes";
                    case QualifiedName.ProjectScope : 
                        return "projectscope";
                    case QualifiedName.UserGroups : 
                        return "usergroups";
                    case QualifiedName.Groups:
                        return "groups";
                    case QualifiedName.Users : 
                        return "users";
                    case QualifiedName.UndoStack : 
                        return "undostack";
                    case QualifiedName.ProjectSettings : 
                        return "projectsettings";

                    case QualifiedName.LogicPages:
                        return "logicpages";

                    case QualifiedName.DeviceTiles:
                        return "devicetiles";
                    case QualifiedName.LogicNodes:
                        return "logicnodes";
                    case QualifiedName.LogicConnections:
                        return "logicconnections";
                    case QualifiedName.DataPointContainers:
                        return "datapointcontainers";
                    case QualifiedName.Applications:
                        return "applications";
                    case QualifiedName.Logic:
                        return "logic";
                    case QualifiedName.FileContainers:
                        return "filecontainers";

                    case QualifiedName.LogicNodeCollection:
                        return "logicnodecollection";
                    case QualifiedName.CommissioningItems:
                        return "commissioningitems";
                    case QualifiedName.Roots:
                        return "roots";
                    case QualifiedName.Files:
                        return "files";
                    case QualifiedName.GdsKnxDataPoints:
                        return "gdsknxdatapoints";
                    case QualifiedName.AdditionalInformation:
                        return "additionalinformation";

                    case QualifiedName.InternalDataPoints:
                        return "internaldatapoints";
                    case QualifiedName.DeviceDataPoints:
                        return "devicedatapoints";

                    case QualifiedName.SceneSets:
                        return "scenesets";
                    case QualifiedName.Timer:
                        return "timer";
                    case QualifiedName.SubDevices:
                        return "subdevices";

                    case QualifiedName.VisuEditor:
                        return "visueditor";
                    case QualifiedName.ChannelViews:
                        return "channelviews";
                    case QualifiedName.DatapointViews:
                        return "datapointviews";
                    case QualifiedName.VisuCommissioning:
                        return "visucommissioning";
                    case QualifiedName.DataModels:
                        return "datamodels";
                    case QualifiedName.VisuFileContainers:
                        return "visufilecontainers";
                    case QualifiedName.VisuFiles:
                        return "visufiles";
                    case QualifiedName.MenuElementItems:
                        return "menuelementitems";
                    case QualifiedName.VisuProfiles:
                        return "visuprofiles";

                    case QualifiedName.Alarm:
                        return "alarm";
                    case QualifiedName.AlarmConfigFiles:
                        return "alarmconfigfiles";
                    case QualifiedName.AlarmRoots:
                        return "alarmroots";
                    case QualifiedName.Components:
                        return "components";
                    case QualifiedName.Zones:
                        return "zones";

                    // Association members produce their short codes here, which must match the
                    // ConvertFrom labels exactly.
                    case QualifiedName.UsersAndGroupsAssociation:
                        return "u2g";

                    case QualifiedName.TypedElementsAndDevicesAssociation:
                        return "te2d";

                    case QualifiedName.TypedElementsAndChannelsAssociation:
                        return "tech";

                    case QualifiedName.TypedElementsAndChannelViewsAssociation:
                        return "te2c";

                    case QualifiedName.TypedElementsAndZonesAssociation:
                        return "te2z";

                    case QualifiedName.TypedElementAndVisuMenuItemsAssociation:
                        return "ve2t";

                    case QualifiedName.ChannelAndVisuMenuItemsAssociation:
                        return "ve2c";

                    case QualifiedName.DeviceDataPointsAndDataPointViewsAssociation:
                        return "cv2dd";
                    case QualifiedName.KnxDataPointsAndDataPointViewsAssociation:
                        return "cv2kd";
                    case QualifiedName.InternalDataPointsAndDataPointViewsAssociation:
                        return "cv2id";

                    case QualifiedName.ComponentsAndDeviceAssociation:
                        return "comp2dev";
                    case QualifiedName.ComponentAndChannelsAssociation:
                        return "comp2ch";
                    case QualifiedName.ComponentsAndTypedElementAssociation:
                        return "comp2te";

                    case QualifiedName.AlarmSystemRuleTargets:
                        return "alarmsystemruletargets";
                    case QualifiedName.AlarmSystemRules:
                        return "alarmsystemrules";
                    case QualifiedName.AlarmSystemRulesAndTargetAssociation:
                        return "ru2rt";
                    case QualifiedName.AlarmSystemRule2TargetsAssociationCollection:
                        return "assocruletargets";

                    case QualifiedName.Fire2SecAreas:
                        return "fi2sa";
                    case QualifiedName.Medical2SecAreas:
                        return "me2sa";
                    case QualifiedName.Panic2SecAreas:
                        return "pa2sa";
                    case QualifiedName.Vital2SecAreas:
                        return "vi2sa";

                    case QualifiedName.FireAlarmSecurityAreas:
                        return "firealarmsecurityareas";
                    case QualifiedName.MedicalAlarmSecurityAreas:
                        return "medicalalarmsecurityareas";
                    case QualifiedName.PanicAlarmSecurityAreas:
                        return "panicalarmsecurityareas";
                    case QualifiedName.VitalAlarmSecurityAreas:
                        return "vitalalarmsecurityareas";

                    case QualifiedName.Rights:
                        return "rights";
                    case QualifiedName.Rights2Users:
                        return "r2u";
                    case QualifiedName.Rights2Zones:
                        return "r2z";

                // Reached by any value with no case above, including values not defined in the
                // enum. The value is formatted with the enum's ToString under the invariant
                // culture.
                default:
                    throw new QualifiedNameConverterException(
                        string.Format(
                            CultureInfo.InvariantCulture,
                            "Unable to convert {0}, to string representation.",
                            (QualifiedName)value));
            }
        }

        /// <summary>
        /// Static logger created once when the type is initialised. Inside a static field
        /// initializer, GetCurrentMethod returns the type initializer, so DeclaringType is this
        /// converter class. ConvertFrom can use the field even though it is declared after the
        /// methods.
        /// </summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
