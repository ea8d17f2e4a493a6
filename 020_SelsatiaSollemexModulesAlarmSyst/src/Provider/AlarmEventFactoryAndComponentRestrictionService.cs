/*
 * Maps alarm events to their names, icons and history resources, and decides whether alarm
 * components may be added to a system. AlarmEventFactory answers every lookup from one static
 * table keyed by AlarmEvent, going either from the enum value or back from the unique-name string.
 * AlarmComponentRestrictionService checks capacity with the list-based CanAdd. That method
 * rebuilds a per-category slot budget from the component pool parser, charges every component
 * already present plus fixed reserves against it, then charges the candidate and reports
 * categories that drop below zero. The location-based CanAdd checks only whether a component type
 * is limited to the main security area.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Interactivity.Converter;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Modules.AlarmSystem.Model.Components;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;
using log4net;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Provider
{
	/// <summary>
	/// Holds a static lookup table that is filled once, at type initialization, and never modified
	/// by any member shown here.
	/// </summary>
	public static class AlarmEventFactory
	{
		/// <summary>
		/// The enum-keyed lookups use the indexer, so an AlarmEvent without an entry here throws
		/// KeyNotFoundException. UniqueName values are all distinct, which the Single and
		/// SingleOrDefault reverse lookups rely on. DisplayName is read from the resources once,
		/// when this table is built, and that string stays in the table afterward. The three
		/// sabotage events share one display name and one history resource, so they differ only by
		/// unique name and key.
		/// </summary>
		private static readonly Dictionary<AlarmEvent, AlarmEventSetting> EventDictionary = new Dictionary<AlarmEvent, AlarmEventSetting>
		{
			{
				AlarmEvent.Burglar,
				new AlarmEventSetting
				{
					UniqueName = "ALARM_BURGLAR",
					IconResource = "SelsatiaIconAlarmDefault",
					DisplayName = Selsatia.Sollemex.Resources.Resources.AlarmSystemEventBurglary,
					HistoryResource = "AlarmSystemEventBurglary"
				}
			},
			{
				AlarmEvent.Panic,
				new AlarmEventSetting
				{
					UniqueName = "ALARM_PANIC",
					IconResource = "SelsatiaIconAlarmPanic",
					DisplayName = Selsatia.Sollemex.Resources.Resources.AlarmSystemEventPanic,
					HistoryResource = "AlarmSystemEventPanic"
				}
			},
			{
				AlarmEvent.Fire,
				new AlarmEventSetting
				{
					UniqueName = "ALARM_FIRE",
					IconResource = "SelsatiaIconStatusFire",
					DisplayName = Selsatia.Sollemex.Resources.Resources.AlarmSystemEventFire,
					HistoryResource = "AlarmSystemEventFire"
				}
			},
			{
				AlarmEvent.Medical,
				new AlarmEventSetting
				{
					UniqueName = "ALARM_MEDICAL",
					IconResource = "SelsatiaIconStatusMedical",
					DisplayName = Selsatia.Sollemex.Resources.Resources.AlarmSystemEventMedical,
					HistoryResource = "AlarmSystemEventMedical"
				}
			},
			{
				AlarmEvent.Vital,
				new AlarmEventSetting
				{
					UniqueName = "ALARM_VITAL",
					IconResource = "SelsatiaIconAlarmVital",
					DisplayName = Selsatia.Sollemex.Resources.Resources.AlarmSystemPresenceConfirmation,
					HistoryResource = "AlarmSystemEventVital"
				}
			},
			{
				AlarmEvent.Sabotage,
				new AlarmEventSetting
				{
					UniqueName = "ALARM_SABOTAGE",
					IconResource = "SelsatiaIconAlarmSabotage",
					DisplayName = Selsatia.Sollemex.Resources.Resources.AlarmSystemEventSabotage,
					HistoryResource = "AlarmSystemEventSabotage"
				}
			},
			{
				AlarmEvent.SabotageControlUnit,
				new AlarmEventSetting
				{
					UniqueName = "ALARM_SABOTAGE_CONTROL_UNIT",
					IconResource = "SelsatiaIconTodo",
					DisplayName = Selsatia.Sollemex.Resources.Resources.AlarmSystemEventSabotage,
					HistoryResource = "AlarmSystemEventSabotage"
				}
			},
			{
				AlarmEvent.SabotageCodeEntry,
				new AlarmEventSetting
				{
					UniqueName = "ALARM_SABOTAGE_CODE_ENTRY",
					IconResource = "SelsatiaIconTodo",
					DisplayName = Selsatia.Sollemex.Resources.Resources.AlarmSystemEventSabotage,
					HistoryResource = "AlarmSystemEventSabotage"
				}
			},
			{
				AlarmEvent.Supervision,
				new AlarmEventSetting
				{
					UniqueName = "ALARM_SUPERVISION",
					IconResource = "SelsatiaIconAlarmSupervision",
					DisplayName = Selsatia.Sollemex.Resources.Resources.AlarmSystemEventSupervision,
					HistoryResource = "AlarmSystemEventSupervision"
				}
			},
			{
				AlarmEvent.TechnicalAlarm,
				new AlarmEventSetting
				{
					UniqueName = "ALARM_TECHNICAL",
					IconResource = "SelsatiaIconAlarmTechnical",
					DisplayName = Selsatia.Sollemex.Resources.Resources.AlarmSystemEventTechnicalAlarm,
					HistoryResource = "AlarmSystemEventTechnicalAlarm"
				}
			},
			{
				AlarmEvent.TechnicalUrgent,
				new AlarmEventSetting
				{
					UniqueName = "ALARM_TECHNICAL_URGENT",
					IconResource = "SelsatiaIconAlarmTechnicalUrgent",
					DisplayName = Selsatia.Sollemex.Resources.Resources.AlarmSystemEventTechnicalUrgent,
					HistoryResource = "AlarmSystemEventTechnicalUrgent"
				}
			},
			{
				AlarmEvent.SystemTrouble,
				new AlarmEventSetting
				{
					UniqueName = "SYSTEM_TROUBLE",
					IconResource = "SelsatiaIconStatusSystemTrouble",
					DisplayName = Selsatia.Sollemex.Resources.Resources.AlarmSystemEventSystemTrouble,
					HistoryResource = "AlarmSystemEventSystemTrouble"
				}
			},
			{
				AlarmEvent.CommunicationTrouble,
				new AlarmEventSetting
				{
					UniqueName = "COMMUNICATION_TROUBLE",
					IconResource = "SelsatiaIconTodo",
					DisplayName = Selsatia.Sollemex.Resources.Resources.AlarmSystemEventCommunicationTrouble,
					HistoryResource = "AlarmSystemEventCommunicationTrouble"
				}
			},
			{
				AlarmEvent.Jamming,
				new AlarmEventSetting
				{
					UniqueName = "JAMMING",
					IconResource = "SelsatiaIconTodo",
					DisplayName = Selsatia.Sollemex.Resources.Resources.AlarmSystemEventWirelessCommunicationJamming,
					HistoryResource = "AlarmSystemEventWirelessCommunicationJamming"
				}
			},
			{
				AlarmEvent.LowBattery,
				new AlarmEventSetting
				{
					UniqueName = "LOW_BATTERY",
					IconResource = "SelsatiaIconTodo",
					DisplayName = Selsatia.Sollemex.Resources.Resources.AlarmSystemEventLowBattery,
					HistoryResource = "AlarmSystemEventLowBattery"
				}
			},
			{
				AlarmEvent.LowBatteryControlUnit,
				new AlarmEventSetting
				{
					UniqueName = "LOW_BATTERY_CONTROL_UNIT",
					IconResource = "SelsatiaIconTodo",
					DisplayName = Selsatia.Sollemex.Resources.Resources.AlarmSystemEventLowBatteryControlUnit,
					HistoryResource = "AlarmSystemEventLowBatteryControlUnit"
				}
			},
			{
				AlarmEvent.MainPowerFailure,
				new AlarmEventSetting
				{
					UniqueName = "MAINS_POWER_FAILURE",
					IconResource = "SelsatiaIconTodo",
					DisplayName = Selsatia.Sollemex.Resources.Resources.AlarmSystemEventMainPowerFailure,
					HistoryResource = "AlarmSystemEventMainPowerFailure"
				}
			},
			{
				AlarmEvent.EntryDelayBegin,
				new AlarmEventSetting
				{
					UniqueName = "ENTRY_DELAY_BEGIN",
					IconResource = "SelsatiaIconTodo",
					DisplayName = Selsatia.Sollemex.Resources.Resources.AlarmSystemEventEntryDelayBegin,
					HistoryResource = "AlarmSystemEventEntryDelayBegin"
				}
			},
			{
				AlarmEvent.EntryDelayEnd,
				new AlarmEventSetting
				{
					UniqueName = "ENTRY_DELAY_END",
					IconResource = "SelsatiaIconTodo",
					DisplayName = Selsatia.Sollemex.Resources.Resources.AlarmSystemEventEntryDelayEnd,
					HistoryResource = "AlarmSystemEventEntryDelayEnd"
				}
			},
			{
				AlarmEvent.ExitDelayBegin,
				new AlarmEventSetting
				{
					UniqueName = "EXIT_DELAY_BEGIN",
					IconResource = "SelsatiaIconTodo",
					DisplayName = Selsatia.Sollemex.Resources.Resources.AlarmSystemEventExitDelayBegin,
					HistoryResource = "AlarmSystemEventExitDelayBegin"
				}
			},
			{
				AlarmEvent.ExitDelayEnd,
				new AlarmEventSetting
				{
					UniqueName = "EXIT_DELAY_END",
					IconResource = "SelsatiaIconTodo",
					DisplayName = Selsatia.Sollemex.Resources.Resources.AlarmSystemEventExitDelayEnd,
					HistoryResource = "AlarmSystemEventExitDelayEnd"
				}
			},
			{
				AlarmEvent.ArmAway,
				new AlarmEventSetting
				{
					UniqueName = "ARM_AWAY",
					IconResource = "SelsatiaIconAlarmArmedAway",
					DisplayName = Selsatia.Sollemex.Resources.Resources.AlarmSystemEventArmAway,
					HistoryResource = "AlarmSystemEventArmAway"
				}
			},
			{
				AlarmEvent.ArmToStay,
				new AlarmEventSetting
				{
					UniqueName = "ARM_STAY",
					IconResource = "SelsatiaIconAlarmArmedStay",
					DisplayName = Selsatia.Sollemex.Resources.Resources.AlarmSystemEventArmToStay,
					HistoryResource = "AlarmSystemEventArmToStay"
				}
			},
			{
				AlarmEvent.Disarm,
				new AlarmEventSetting
				{
					UniqueName = "DISARM",
					IconResource = "SelsatiaIconAlarmDisarmed",
					DisplayName = Selsatia.Sollemex.Resources.Resources.AlarmSystemEventDisarm,
					HistoryResource = "AlarmSystemEventDisarm"
				}
			},
			{
				AlarmEvent.FailToArm,
				new AlarmEventSetting
				{
					UniqueName = "FAIL_TO_ARM",
					IconResource = "SelsatiaIconTodo",
					DisplayName = Selsatia.Sollemex.Resources.Resources.AlarmSystemEventFailToArm,
					HistoryResource = "AlarmSystemEventFailToArm"
				}
			},
			{
				AlarmEvent.Chime,
				new AlarmEventSetting
				{
					UniqueName = "CHIME",
					IconResource = "SelsatiaIconDeviceChime",
					DisplayName = Selsatia.Sollemex.Resources.Resources.AlarmSystemEventChime,
					HistoryResource = "AlarmSystemEventChime"
				}
			}
		};

		/// <summary>
		/// Builds a fresh eight-element array on every get, so a caller that changes it affects no
		/// other caller. It is a subset of the table's keys and leaves out the trouble, delay,
		/// arming and chime entries.
		/// </summary>
		public static AlarmEvent[] AlarmEvents => new AlarmEvent[8]
		{
			AlarmEvent.Burglar,
			AlarmEvent.Panic,
			AlarmEvent.Fire,
			AlarmEvent.Medical,
			AlarmEvent.Vital,
			AlarmEvent.Sabotage,
			AlarmEvent.TechnicalAlarm,
			AlarmEvent.TechnicalUrgent
		};

		/// <summary>
		/// Produces one view model per argument, in argument order and with duplicates kept. An
		/// empty call yields an empty list. An event missing from the table throws
		/// KeyNotFoundException, and a null array makes Select throw ArgumentNullException.
		/// </summary>
		public static IList<AlarmEventViewModel> CreateViewModels(params AlarmEvent[] alarmEvents)
		{
			return alarmEvents.Select((AlarmEvent alarmEvent) => new AlarmEventViewModel(EventDictionary[alarmEvent].UniqueName, EventDictionary[alarmEvent].DisplayName, EventDictionary[alarmEvent].IconResource)).ToList();
		}

		/// <summary>
		/// Throws KeyNotFoundException for an event that has no table entry, as GetDisplayName
		/// does.
		/// </summary>
		public static string GetUniqueName(AlarmEvent alarmEvent)
		{
			return EventDictionary[alarmEvent].UniqueName;
		}

		public static string GetDisplayName(AlarmEvent alarmEvent)
		{
			return EventDictionary[alarmEvent].DisplayName;
		}

		/// <summary>
		/// Matching is case-sensitive through string.Equals. When no entry matches, SingleOrDefault
		/// returns a default pair whose Key is the zero value of AlarmEvent. An unknown or null
		/// name therefore comes back as that value rather than as an error.
		/// </summary>
		public static AlarmEvent GetEventByUniqueName(string uniqueName)
		{
			return EventDictionary.SingleOrDefault((KeyValuePair<AlarmEvent, AlarmEventSetting> me) => me.Value.UniqueName.Equals(uniqueName)).Key;
		}

		/// <summary>
		/// Unlike GetEventByUniqueName, this uses Single, so an unknown name throws
		/// InvalidOperationException. For example, "ALARM_SABOTAGE_CODE_ENTRY" returns
		/// "AlarmSystemEventSabotage", the same value as plain Sabotage.
		/// </summary>
		public static string GetHistoryResource(string uniqueName)
		{
			return EventDictionary.Values.Single((AlarmEventSetting value) => value.UniqueName.Equals(uniqueName)).HistoryResource;
		}

		/// <summary>
		/// IconResource and HistoryResource hold names as plain strings, whereas DisplayName holds
		/// text already read from the resources.
		/// </summary>
		private class AlarmEventSetting
		{
			internal string UniqueName { get; set; }

			internal string IconResource { get; set; }

			internal string DisplayName { get; set; }

			internal string HistoryResource { get; set; }
		}
	}

	/// <summary>
	/// Keeps restrictionSlots as working state between steps of one check. The list-based CanAdd
	/// rebuilds it on every call and leaves it holding the post-check balances afterward.
	/// </summary>
	public class AlarmComponentRestrictionService : IAlarmComponentRestrictionService
	{
		private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(AlarmComponentRestrictionService));

		private readonly ISecurityAreaService securityAreaService;

		private readonly IAlarmSystemComponentPoolParser alarmSystemComponentPoolParser;

		/// <summary>
		/// Maps component type URNs that may only go into the main security area to the device name
		/// used in the error message. Lookup is an exact match on the URN string.
		/// </summary>
		private readonly Dictionary<string, string> componentsOnlyForMainSecurityArea = new Dictionary<string, string> { { "de.selsatia.schema.components.Alarm.Wireless.SirenOutdoor", Selsatia.Sollemex.Resources.Resources.SirenOutdoorWireless } };

		/// <summary>
		/// Holds the remaining capacity per category. Balances may go negative, and a negative
		/// balance is what marks a category as over its limit.
		/// </summary>
		private IDictionary<AlarmComponentCategory, int> restrictionSlots = new Dictionary<AlarmComponentCategory, int>();

		public AlarmComponentRestrictionService(IAlarmSystemComponentPoolParser alarmSystemComponentPoolParser, ISecurityAreaService securityAreaService)
		{
			this.alarmSystemComponentPoolParser = alarmSystemComponentPoolParser;
			this.securityAreaService = securityAreaService;
		}

		/// <summary>
		/// Slots must be rebuilt from the existing components before the candidate is charged,
		/// because the charge mutates the same dictionary. Example with an Inputs capacity of 32:
		/// two existing models using 1 input each leave 30, and the fixed reserve leaves 28. Adding
		/// count 5 of a type needing 6 inputs gives 28 - 30 = -2, so Inputs is reported. count is a
		/// multiplier, so count 0 charges nothing.
		/// </summary>
		public IAlarmComponentRestrictionServiceResult CanAdd(string componentTypeUrn, IEnumerable<string> componentModelTypeUrns, int count = 1)
		{
			CreateRestrictionSlots(componentModelTypeUrns);
			// A type URN that matches no pool type item claims no slots, so it is reported as addable.
			IAlarmComponentPoolTypeItem componentPoolTypeItem = GetComponentPoolTypeItemFromTypeUrn(componentTypeUrn);
			// Only categories listed in the candidate type's restrictions are checked. A category
			// already overdrawn by existing components is also reported, even when the candidate
			// adds zero to it.
			IEnumerable<AlarmComponentCategory> componentCategoriesWithEmptySlots = (componentPoolTypeItem != null ? CalculateAndGetSlotErorsForComponentCategories(componentPoolTypeItem, count) : Enumerable.Empty<AlarmComponentCategory>()).ToList();
			if (componentCategoriesWithEmptySlots.Any())
			{
				// Every result sets hasComponentTypUrnMatched to true; only restrictionOk and the message
				// tell success from failure.
				return new AlarmComponentRestrictionServiceResult(hasComponentTypUrnMatched: true, CreateResultString(componentCategoriesWithEmptySlots), restrictionOk: false);
			}
			return new AlarmComponentRestrictionServiceResult(hasComponentTypUrnMatched: true, string.Empty, restrictionOk: true);
		}

		/// <summary>
		/// Uses only the first security area associated with the location. A location with none
		/// passes null, which the private overload treats as not the main area. No slot budget is
		/// checked on this path.
		/// </summary>
		public IAlarmComponentRestrictionServiceResult CanAdd(string componentTypeUrn, ILocationModel locationModel)
		{
			return CanAdd(componentTypeUrn, securityAreaService.GetAssociatedZones<ISecurityAreaModel>(locationModel).FirstOrDefault());
		}

		private IAlarmComponentRestrictionServiceResult CanAdd(string componentTypeUrn, ISecurityAreaModel securityArea)
		{
			// Types absent from the map pass in any area. Listed types fail when the area is
			// missing or its UiType is anything other than MainSecurityArea.
			if (componentsOnlyForMainSecurityArea.ContainsKey(componentTypeUrn) && (securityArea == null || !securityArea.UiType.Equals(UiTypeEnum.MainSecurityArea)))
			{
				string deviceName = componentsOnlyForMainSecurityArea[componentTypeUrn];
				// The device name and the main-area label are passed to the format string as
				// arguments 0 and 1.
				return new AlarmComponentRestrictionServiceResult(hasComponentTypUrnMatched: true, string.Format(Selsatia.Sollemex.Resources.Resources.MustBePlacedIn, deviceName, Selsatia.Sollemex.Resources.Resources.MainSecurityArea), restrictionOk: false);
			}
			return new AlarmComponentRestrictionServiceResult(hasComponentTypUrnMatched: true, string.Empty, restrictionOk: true);
		}

		private string CreateResultString(IEnumerable<AlarmComponentCategory> componentCategoriesWithEmptySlots)
		{
			// A null sequence is treated as empty, which yields only the error prefix.
			AlarmComponentCategory[] array = (componentCategoriesWithEmptySlots ?? new AlarmComponentCategory[0]).ToArray();
			EnumToFriendlyNameConverter enumToFriendlyNameConverter = new EnumToFriendlyNameConverter();
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(Selsatia.Sollemex.Modules.AlarmSystem.Properties.Resources.AlarmSystemComponentCreateError);
			foreach (AlarmComponentCategory category in array)
			{
				// Adds the And separator before every category after the first: once the prefix
				// text is stripped, anything left means a category was already appended. Example
				// with Inputs and Outputs limits of 32 and 8: the prefix, then "32 " and the
				// converter's name for Inputs, then And, then "8 " and the name for Outputs.
				if (array.Length > 1 && !string.IsNullOrEmpty(stringBuilder.ToString().Replace(Selsatia.Sollemex.Modules.AlarmSystem.Properties.Resources.AlarmSystemComponentCreateError, string.Empty)))
				{
					stringBuilder.Append(Selsatia.Sollemex.Modules.AlarmSystem.Properties.Resources.And);
				}
				// The number shown is the category's total RestrictionValue from the pool, not the
				// remaining or overdrawn amount. First throws InvalidOperationException if a
				// reported category has no category item in the parser.
				IAlarmComponentPoolCategoryItem alarmComponentPoolCategoryItem = alarmSystemComponentPoolParser.ComponentCategoryItems.First((IAlarmComponentPoolCategoryItem c) => c.AlarmComponentCategory.Equals(category));
				stringBuilder.Append(alarmComponentPoolCategoryItem.RestrictionValue);
				stringBuilder.Append(" ");
				stringBuilder.Append(enumToFriendlyNameConverter.Convert(category, null, null, null));
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Starts from the pool's capacity for each category; Add throws ArgumentException if the
		/// parser yields the same category twice. Existing URNs with no matching pool type are
		/// skipped, and each existing URN is charged once per occurrence. The overdraft list
		/// returned while charging existing components is discarded, so only the balances carry
		/// forward.
		/// </summary>
		private void CreateRestrictionSlots(IEnumerable<string> componentModelTypeUrns)
		{
			restrictionSlots = new Dictionary<AlarmComponentCategory, int>();
			foreach (IAlarmComponentPoolCategoryItem componentCategoryItem in alarmSystemComponentPoolParser.ComponentCategoryItems)
			{
				restrictionSlots.Add(componentCategoryItem.AlarmComponentCategory, componentCategoryItem.RestrictionValue);
			}
			foreach (string componentModelTypeUrn in componentModelTypeUrns)
			{
				IAlarmComponentPoolTypeItem componentPoolTypeItemFromTypeUrn = GetComponentPoolTypeItemFromTypeUrn(componentModelTypeUrn);
				if (componentPoolTypeItemFromTypeUrn != null)
				{
					CalculateAndGetSlotErorsForComponentCategories(componentPoolTypeItemFromTypeUrn, 1);
				}
			}
			// Fixed reserves are taken after the existing components: 2 inputs, 2 outputs and 40
			// components. These indexers throw KeyNotFoundException unless the parser supplied
			// Inputs, Outputs and Components categories.
			restrictionSlots[AlarmComponentCategory.Inputs] -= 2;
			restrictionSlots[AlarmComponentCategory.Outputs] -= 2;
			restrictionSlots[AlarmComponentCategory.Components] -= 40;
		}

		/// <summary>
		/// For each category the type declares, subtracts restriction times count and writes the
		/// new balance back, so every call lowers restrictionSlots. A category missing from the
		/// slots starts at 0 through TryGetValue, so any positive requirement for it is reported.
		/// Returns the categories whose balance ended below zero, in the order of the type's
		/// restriction keys.
		/// </summary>
		private IEnumerable<AlarmComponentCategory> CalculateAndGetSlotErorsForComponentCategories(IAlarmComponentPoolTypeItem alarmComponentPoolTypeitem, int count)
		{
			IList<AlarmComponentCategory> list = new List<AlarmComponentCategory>();
			int value = 0;
			int value2 = 0;
			foreach (AlarmComponentCategory key in alarmComponentPoolTypeitem.Restritions.Keys)
			{
				alarmComponentPoolTypeitem.Restritions.TryGetValue(key, out value);
				restrictionSlots.TryGetValue(key, out value2);
				value2 -= value * count;
				restrictionSlots[key] = value2;
				if (value2 < 0)
				{
					list.Add(key);
				}
			}
			return list;
		}

		/// <summary>
		/// Returns the first pool type item whose URN list contains the given URN, or null when
		/// none does. Callers treat null as a type with no restrictions to charge.
		/// </summary>
		private IAlarmComponentPoolTypeItem GetComponentPoolTypeItemFromTypeUrn(string componentTypeUrn)
		{
			return alarmSystemComponentPoolParser.ComponentTypeItems.FirstOrDefault((IAlarmComponentPoolTypeItem c) => c.ComponentTypeUrns.Contains(componentTypeUrn));
		}
	}
}
