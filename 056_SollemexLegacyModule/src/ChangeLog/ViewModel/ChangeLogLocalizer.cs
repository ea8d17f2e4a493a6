/*
 * Turns fixed change-log keys into display text through one static lookup table filled from
 * Resources. The table mixes entity keys (prefix ChangeLogEntity plus a lowercase entity word),
 * action messages, time wording, item property labels and room or building part names. Localize is
 * the only entry point, and unknown keys give an empty string. The class holds no instance state,
 * so creating an instance adds nothing.
 */
namespace Sollemex.LegacyModule.ChangeLog.ViewModel
{
    using System.Collections.Generic;
    using System.Linq;

    using Sollemex.LegacyModule.Contracts.Properties;

    /// <summary>
    ///     ChangeLogLocalizer
    /// </summary>
    public class ChangeLogLocalizer
    {
        /// <summary>
        /// The entity text mapping
        /// </summary>
        private static Dictionary<string, string> entityTextMapping = new Dictionary<string, string>
                                                                       {
                                                                           { "ChangeLogEntityproject", Resources.Project },
                                                                           { "ChangeLogEntityprojectpart", Resources.ProjectPart },
                                                                           { "ChangeLogEntitydevice", Resources.Device },
                                                                           { "ChangeLogEntitychannel", Resources.Channel },
                                                                           { "ChangeLogEntitydatapoint", Resources.DataPoint },
                                                                           { "ChangeLogEntitytypedelement", Resources.TypedElement },
                                                                           { "ChangeLogEntityimages", Resources.Images },
                                                                           { "ChangeLogEntityattachment", Resources.Attachment },
                                                                           { "ChangeLogEntitysecurity", Resources.Security },
                                                                           { "ChangeLogEntitycontact", Resources.Contact },
                                                                           { "ChangeLogEntityperson", Resources.Person },
                                                                           { "ChangeLogEntityliability", Resources.Liability },
                                                                           { "ChangeLogEntityadditionalinformation", Resources.AdditionalInformation },
                                                                           { "ChangeLogEntitygroupaddress", Resources.GroupAddress },
                                                                           { "ChangeLogMessageCreate", Resources.ChangeLogMessageCreate },
                                                                           { "ChangeLogMessageUpdate", Resources.ChangeLogMessageUpdate },
                                                                           { "ChangeLogMessageDelete", Resources.ChangeLogMessageDelete },
                                                                           { "ChangeLogMessageDisabled", Resources.ChangeLogMessageDisabled },
                                                                           { "ChangeLogMessageEnabled", Resources.ChangeLogMessageEnabled },
                                                                           { "ChangeLogMessageVisible", Resources.ChangeLogMessageVisible },
                                                                           { "ChangeLogMessageInvisible", Resources.ChangeLogMessageInvisible },
                                                                           { "ChangeLogInnerMessage", Resources.ChangeLogInnerMessage },
                                                                           { "ChangeLogTimeMessage", Resources.ChangeLogTimeMessage },
                                                                           { "ChangeLogTimeDay", Resources.ChangeLogTimeDay },
                                                                           { "ChangeLogTimeDays", Resources.ChangeLogTimeDays },
                                                                           { "ChangeLogTimeHour", Resources.ChangeLogTimeHour },
                                                                           { "ChangeLogTimeHours", Resources.ChangeLogTimeHours },
                                                                           { "ChangeLogTimeMinute", Resources.ChangeLogTimeMinute },
                                                                           { "ChangeLogTimeMinutes", Resources.ChangeLogTimeMinutes },
                                                                           { "ChangeLogTimeLastChanges", Resources.ChangeLogTimeLastChanges },
                                                                           { "Tilesize", Resources.ChangeLogItemTilesize },
                                                                           { "EntityName", Resources.ChangeLogItemEntityName },
                                                                           { "Roomtype", Resources.ChangeLogItemRoomtype },
                                                                           { "Basement", Resources.Basement },
                                                                           { "Bathroom", Resources.Bathroom },
                                                                           { "Bedroom", Resources.Bedroom },
                                                                           { "BreakRoom", Resources.BreakRoom },
                                                                           { "Building", Resources.Building },
                                                                           { "BuildingPart", Resources.BuildingPart },
                                                                           { "Canteen", Resources.Canteen },
                                                                           { "Climate", Resources.Climate },
                                                                           { "CoffeeKitchen", Resources.CoffeeKitchen },
                                                                           { "CommercialRoomTypes", Resources.CommercialRoomTypes },
                                                                           { "ConferenceRoom", Resources.ConferenceRoom },
                                                                           { "ControlCabinet", Resources.ControlCabinet },
                                                                           { "Corridor", Resources.Corridor },
                                                                           { "DiningRoom", Resources.DiningRoom },
                                                                           { "FirstFloor", Resources.FirstFloor },
                                                                           { "Floor", Resources.Floor },
                                                                           { "Kitchen", Resources.Kitchen },
                                                                           { "Liability", Resources.Liability },
                                                                           { "LivingRoom", Resources.LivingRoom },
                                                                           { "Nursery", Resources.Nursery },
                                                                           { "Office", Resources.Office },
                                                                           { "Reception", Resources.Reception },
                                                                           { "Room", Resources.Room },
                                                                           { "Rooms", Resources.Rooms },
                                                                           { "SecondFloor", Resources.SecondFloor },
                                                                           { "Security", Resources.Security },
                                                                           { "Stairs", Resources.Stairs },
                                                                           { "StoreRoom", Resources.StoreRoom },
                                                                           { "VisitorsToilet", Resources.VisitorsToilet },
                                                                           { "Workroom", Resources.Workroom },
                                                                           { "ExerciseRoom", Resources.ExerciseRoom }
                                                                       };

        /// <summary>
        /// Localizes the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        public static string Localize(string key)
        {
                // The table uses the default ordinal, case-sensitive comparer, so
                // "ChangeLogEntitydevice" matches but "ChangeLogEntityDevice" does not. A null key
                // makes ContainsKey throw ArgumentNullException. The values are read from
                // Resources once, when the static field is initialized on first use of the class,
                // so later changes to what Resources returns are not reflected here. Adding a
                // duplicate key to the initializer would make Add throw during that
                // initialization, which surfaces as a TypeInitializationException on every later
                // call.
                if (entityTextMapping.ContainsKey(key))
                {
                    // ContainsKey has already confirmed the key, so First always finds an entry
                    // and never throws InvalidOperationException. It scans the entries one by one
                    // with ordinary string equality, which agrees with the dictionary's comparer,
                    // so it returns the same value an indexer lookup would. For example,
                    // "ChangeLogMessageCreate" yields the value of
                    // Resources.ChangeLogMessageCreate.
                    return entityTextMapping.First(d => d.Key == key).Value;
                }

            // Unknown keys return an empty string instead of throwing. A caller cannot tell a
            // missing key apart from a key whose resource text is itself empty.
            return string.Empty;
        }
    }
}
