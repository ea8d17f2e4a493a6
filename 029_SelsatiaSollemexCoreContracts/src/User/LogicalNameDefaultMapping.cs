/*
 * Static lookup from an entity type plus an identifier string to a default logical name. User
 * groups, user types and security groups are keyed by the ToString names of enum members. Data
 * points and alarm system rules use literal keys. GetLogicalName returns null when either the
 * entity type or the identifier has no entry.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.User.Model;
using Selsatia.Sollemex.Core.Contracts.User.Service;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Contracts.User
{
    public class LogicalNameDefaultMapping
    {
        /// <summary>
        /// Enum keys come from ToString, so they equal member names, and lookups use the default
        /// comparer, which is case-sensitive and ordinal. Most values repeat the key, but some
        /// differ, such as Admin to Administrator, MainSecurityArea to SecurityArea1 and Hvac to
        /// HVAC. The SecurityGroup table mixes keys from two enums in one dictionary. If two
        /// members share a name, the initializer's Add throws and the type initializer fails.
        /// </summary>
        private static readonly Dictionary<EntityType, Dictionary<string, string>> NameMapping = new Dictionary<EntityType, Dictionary<string, string>>
        {
            {
                EntityType.UserGroup, new Dictionary<string, string>
                {
                    { BuiltInUserTypes.Admin.ToString(), "Administrator" },
                    { BuiltInUserTypes.Installer.ToString(), "Installer" },
                    { BuiltInUserTypes.System.ToString(), "System" },
                    { BuiltInUserTypes.Everyone.ToString(), "Everyone" }
                }
            },
            {
                EntityType.UserType, new Dictionary<string, string>
                {
                    { UserRole.Administrator.ToString(), "Administrator" },
                    { UserRole.Installer.ToString(), "Installer" },
                    { UserRole.SecurityGuard.ToString(), "SecurityGuard" },
                    { UserRole.User.ToString(), "User" }
                }
            },
            {
                EntityType.SecurityGroup, new Dictionary<string, string>
                {
                    { UiTypeEnum.MainSecurityArea.ToString(), "SecurityArea1" },
                    { UiTypeEnum.SecurityArea2.ToString(), "SecurityArea2" },
                    { UiTypeEnum.SecurityArea3.ToString(), "SecurityArea3" },
                    { UiTypeEnum.SecurityArea4.ToString(), "SecurityArea4" },
                    { UiTypeEnum.DcsLine.ToString(), "DcsLine" },
                    { TypedElementSubTypeEnum.Building.ToString(), "Building" },
                    { TypedElementSubTypeEnum.BuildingPart.ToString(), "BuildingPart" },
                    { TypedElementSubTypeEnum.Floor.ToString(), "Floor" },
                    { TypedElementSubTypeEnum.Stairs.ToString(), "Stairs" },
                    { TypedElementSubTypeEnum.Corridor.ToString(), "Corridor" },
                    { TypedElementSubTypeEnum.Room.ToString(), "Room" },
                    { TypedElementSubTypeEnum.ControlCabinet.ToString(), "ControlCabinet" },
                    { UiTypeEnum.Collection.ToString(), "Collection" },
                    { UiTypeEnum.Kitchen.ToString(), "Kitchen" },
                    { UiTypeEnum.DiningRoom.ToString(), "DiningRoom" },
                    { UiTypeEnum.LivingRoom.ToString(), "LivingRoom" },
                    { UiTypeEnum.Bedroom.ToString(), "Bedroom" },
                    { UiTypeEnum.Nursery.ToString(), "Nursery" },
                    { UiTypeEnum.Workroom.ToString(), "Workroom" },
                    { UiTypeEnum.VisitorsToilet.ToString(), "VisitorsToilet" },
                    { UiTypeEnum.Bathroom.ToString(), "Bathroom" },
                    { UiTypeEnum.ExerciseRoom.ToString(), "ExerciseRoom" },
                    { UiTypeEnum.Office.ToString(), "Office" },
                    { UiTypeEnum.ConferenceRoom.ToString(), "ConferenceRoom" },
                    { UiTypeEnum.BreakRoom.ToString(), "BreakRoom" },
                    { UiTypeEnum.CoffeeKitchen.ToString(), "CoffeeKitchen" },
                    { UiTypeEnum.Reception.ToString(), "Reception" },
                    { UiTypeEnum.Canteen.ToString(), "Canteen" },
                    { UiTypeEnum.StoreRoom.ToString(), "StoreRoom" },
                    { TypedElementSubTypeEnum.Switching.ToString(), "Switching" },
                    { TypedElementSubTypeEnum.Lighting.ToString(), "Lighting" },
                    { TypedElementSubTypeEnum.Hvac.ToString(), "HVAC" },
                    { TypedElementSubTypeEnum.Covering.ToString(), "Covering" },
                    { TypedElementSubTypeEnum.Monitor.ToString(), "Monitor" },
                    { TypedElementSubTypeEnum.Control.ToString(), "Control" },
                    { TypedElementSubTypeEnum.Security.ToString(), "Security" },
                    { TypedElementSubTypeEnum.Timer.ToString(), "Timer" },
                    { TypedElementSubTypeEnum.Scenes.ToString(), "Scenes" },
                    { TypedElementSubTypeEnum.Sequences.ToString(), "Sequences" },
                    { TypedElementSubTypeEnum.Logic.ToString(), "Logic" },
                    { TypedElementSubTypeEnum.User.ToString(), "User" }
                }
            },
            {
                EntityType.DataPoint, new Dictionary<string, string>
                {
                    { "Import", "ImportedDataPoint" },
                    { "User", "UserDefinedDataPoint" }
                }
            },
            {
                EntityType.AlarmSystemRule, new Dictionary<string, string>
                {
                    { "Cms", "CmsRule" },
                    { "Custom", "CustomRule" }
                }
            }
        };

        /// <summary>
        /// Examples: (DataPoint, "Import") gives "ImportedDataPoint". (DataPoint, "import") gives
        /// null because matching is case-sensitive. An entity type with no table also gives null.
        /// </summary>
        public static string GetLogicalName(EntityType entityType, string identifier)
        {
            // When entityType has no entry, TryGetValue sets identifierMapping to null, which the
            // check below relies on.
            NameMapping.TryGetValue(entityType, out var identifierMapping);

            if (identifierMapping != null)
            {
                // A null identifier makes TryGetValue throw ArgumentNullException. An unknown
                // identifier leaves logicalName null, which is then returned.
                identifierMapping.TryGetValue(identifier, out var logicalName);

                return logicalName;
            }

            return null;
        }
    }
}
