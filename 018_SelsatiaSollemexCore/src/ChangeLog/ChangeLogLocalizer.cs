/*
 * Turns a text key into display text. A fixed table maps change-log entity names, change-log
 * message and time keys, and room and building names to entries of the shared Resources class. Any
 * key not in the table is looked up in the Resources_ChangeLog resource manager instead. The table
 * is static and filled once, so every call reads the same captured strings.
 */
using ResourcesFile = Selsatia.Sollemex.Resources.Resources;
using Selsatia.Sollemex.Resources;
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Core.ChangeLog
{
	/// <summary>
	/// Holds no instance state; callers use only the static Localize method.
	/// </summary>
	public class ChangeLogLocalizer
	{
        /// <summary>
        /// Keys are matched with the default case-sensitive comparer, so "ChangeLogEntityproject"
        /// matches only that exact spelling. Values are read from Resources once, when the type is
        /// first used, and are kept for the life of the process. Two equal keys in this initializer
        /// would make Add throw during type initialization, so each key must appear only once.
        /// Distinct keys may share a value, as "Liability" and "ChangeLogEntityliability" do.
        /// </summary>
        private static readonly Dictionary<string, string> EntityTextMapping
		  = new Dictionary<string, string>
		  {
			  { "ChangeLogEntityproject", ResourcesFile.Project },
			  { "ChangeLogEntityprojectpart", ResourcesFile.ProjectPart },
			  { "ChangeLogEntitydevice", ResourcesFile.Device },
			  { "ChangeLogEntitychannel", ResourcesFile.Channel },
			  { "ChangeLogEntitydatapoint", ResourcesFile.DataPoint },
			  { "ChangeLogEntitytypedelement", ResourcesFile.TypedElement },
			  { "ChangeLogEntityimages", ResourcesFile.Images },
			  { "ChangeLogEntityattachment", ResourcesFile.Attachment },
			  { "ChangeLogEntitysecurity", ResourcesFile.Security },
			  { "ChangeLogEntitycontact", ResourcesFile.Contact},
			  { "ChangeLogEntityperson", ResourcesFile.Person},
			  { "ChangeLogEntityliability", ResourcesFile.Liability},
			  { "ChangeLogEntityadditionalinformation", ResourcesFile.AdditionalInformation },
			  { "ChangeLogEntitygroupaddress", ResourcesFile.GroupAddress },
			  { "ChangeLogMessageCreate", ResourcesFile.ChangeLogMessageCreate },
			  { "ChangeLogMessageUpdate", ResourcesFile.ChangeLogMessageUpdate },
			  { "ChangeLogMessageDelete", ResourcesFile.ChangeLogMessageDelete },
			  { "ChangeLogMessageDisabled", ResourcesFile.ChangeLogMessageDisabled },
			  { "ChangeLogMessageEnabled", ResourcesFile.ChangeLogMessageEnabled },
			  { "ChangeLogMessageVisible", ResourcesFile.ChangeLogMessageVisible },
			  { "ChangeLogMessageInvisible", ResourcesFile.ChangeLogMessageInvisible },
			  { "ChangeLogInnerMessage", ResourcesFile.ChangeLogInnerMessage },
			  { "ChangeLogTimeMessage", ResourcesFile.ChangeLogTimeMessage },
			  { "ChangeLogTimeDay", ResourcesFile.ChangeLogTimeDay },
			  { "ChangeLogTimeDays", ResourcesFile.ChangeLogTimeDays },
			  { "ChangeLogTimeHour", ResourcesFile.ChangeLogTimeHour },
			  { "ChangeLogTimeHours", ResourcesFile.ChangeLogTimeHours },
			  { "ChangeLogTimeMinute", ResourcesFile.ChangeLogTimeMinute },
			  { "ChangeLogTimeMinutes", ResourcesFile.ChangeLogTimeMinutes },
			  { "ChangeLogTimeLastChanges", ResourcesFile.ChangeLogTimeLastChanges },
              { "Basement", ResourcesFile.Basement },
              { "Bathroom", ResourcesFile.Bathroom },
              { "Bedroom", ResourcesFile.Bedroom },
              { "BreakRoom", ResourcesFile.BreakRoom },
              { "Building", ResourcesFile.Building },
              { "BuildingPart", ResourcesFile.BuildingPart },
              { "Canteen", ResourcesFile.Canteen },
              { "Climate", ResourcesFile.Climate },
              { "CoffeeKitchen", ResourcesFile.CoffeeKitchen },
              { "CommercialRoomTypes", ResourcesFile.CommercialRoomTypes },
              { "ConferenceRoom", ResourcesFile.ConferenceRoom },
              { "ControlCabinet", ResourcesFile.ControlCabinet },
              { "Corridor", ResourcesFile.Corridor },
              { "DiningRoom", ResourcesFile.DiningRoom },
              { "FirstFloor", ResourcesFile.FirstFloor },
              { "Floor", ResourcesFile.Floor },
              { "Kitchen", ResourcesFile.Kitchen },
              { "Liability", ResourcesFile.Liability },
              { "LivingRoom", ResourcesFile.LivingRoom },
              { "Nursery", ResourcesFile.Nursery },
              { "Office", ResourcesFile.Office },
              { "Reception", ResourcesFile.Reception },
              { "Room", ResourcesFile.Room },
              { "Rooms", ResourcesFile.Rooms },
              { "SecondFloor", ResourcesFile.SecondFloor },
              { "Security", ResourcesFile.Security },
              { "Stairs", ResourcesFile.Stairs },
              { "StoreRoom", ResourcesFile.StoreRoom },
              { "VisitorsToilet", ResourcesFile.VisitorsToilet },
              { "Workroom", ResourcesFile.Workroom },
              { "ExerciseRoom", ResourcesFile.ExerciseRoom }
          };

        /// <summary>
        /// Returns the mapped text when the key is in the table, and otherwise whatever
        /// Resources_ChangeLog holds for it. For example, "Kitchen" returns ResourcesFile.Kitchen,
        /// while a key absent from both sources yields null from ResourceManager.GetString. A null
        /// key makes ContainsKey throw ArgumentNullException.
        /// </summary>
        public static string Localize(string key)
        {
            if (EntityTextMapping.ContainsKey(key))
            {
                // Finds the entry by scanning the pairs for an equal key. ContainsKey above
                // guarantees that one exists, so First does not throw.
                var pair = EntityTextMapping.First(d => d.Key == key);
                return pair.Value;
            }

            return Resources_ChangeLog.ResourceManager.GetString(key);
        }
	}
}
