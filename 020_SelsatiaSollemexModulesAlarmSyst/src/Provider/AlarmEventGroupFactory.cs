/*
 * Holds a fixed table that maps each alarm event group to its icon key, display text, history
 * resource key and section. For each of three rule kinds (outputs, cms rules and user rules), the
 * table also stores a sort index and the alarm events for the arm-away, arm-stay and disarm
 * states. The three Create…ViewModels methods pick one rule kind with a selector delegate and pass
 * it to CreateViewModels, which drops groups with no events and builds sorted view models. The
 * nine Get…Events methods pick one rule kind and one arming state and pass it to GetGroupEvents,
 * which merges the events of the requested groups into a set of unique names through
 * AlarmEventFactory. The string-based getters take an enum member name, the same string the view
 * models are built with, and read one field of the matching entry. The only state is this static
 * table, which is built once when the class is first used; none of the code here writes to it
 * afterwards.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;
using Selsatia.Sollemex.Modules.AlarmSystem.ViewModel;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Extensions;

#endregion

namespace Selsatia.Sollemex.Modules.AlarmSystem.Provider
{
    /// <summary>
    ///     This factory creates the view models for the alarm event groups of outputs, cms rules and user rules.
    /// </summary>
    public static class AlarmEventGroupFactory
    {
        /// <summary>
        /// Holds 13 entries, one per group key. A repeated key would make the collection
        /// initializer's Add throw while the type is initialized, which would leave the whole
        /// factory unusable. Every entry sets OutputEvents, CmsRuleEvents and UserRuleEvents, and
        /// the methods below read those three without a null check, so a new entry must set all
        /// three. Use new AreaState() where a rule kind has no events. Inside an AreaState, a state
        /// that is not set stays null, and both consumers treat null as empty. DisplayName reads
        /// the localized resource text once, here, and stores the resulting string.
        /// </summary>
        private static readonly Dictionary<Contracts.Types.AlarmEventGroup, AlarmEventGroupSetting> EventDictionary = new Dictionary<Contracts.Types.AlarmEventGroup, AlarmEventGroupSetting>
        {
            { Contracts.Types.AlarmEventGroup.AlarmAway, new AlarmEventGroupSetting
                                                     {
                                                         IconResource = "SelsatiaIconAlarmArmedAway",
                                                         DisplayName = Resources.Resources.AlarmSystemEventAlarmArmed,
                                                         HistoryResource = "AlarmSystemEventAlarmAway",
                                                         GroupSection = AlarmEventGroupSection.Alarm,
                                                         OutputEvents = new AlarmEventGroupSetting.AreaState
                                                                        {
                                                                            UiSortIndex = 1,
                                                                            ArmAway = new[]
                                                                                      {
                                                                                          AlarmEvent.Burglar,
                                                                                          AlarmEvent.Sabotage,
                                                                                          AlarmEvent.SabotageControlUnit,
                                                                                          AlarmEvent.SabotageCodeEntry,
                                                                                          AlarmEvent.Jamming
                                                                                      }
                                                                        },
                                                         CmsRuleEvents = new AlarmEventGroupSetting.AreaState
                                                                         {
                                                                             UiSortIndex = 1,
                                                                             ArmAway = new[]
                                                                                       {
                                                                                           AlarmEvent.Burglar,
                                                                                           AlarmEvent.Sabotage,
                                                                                           AlarmEvent.SabotageControlUnit,
                                                                                           AlarmEvent.SabotageCodeEntry,
                                                                                           AlarmEvent.Jamming
                                                                                       }
                                                                         },
                                                         UserRuleEvents = new AlarmEventGroupSetting.AreaState
                                                                          {
                                                                              UiSortIndex = 1,
                                                                              ArmAway = new[]
                                                                                        {
                                                                                            AlarmEvent.Burglar,
                                                                                            AlarmEvent.Sabotage,
                                                                                            AlarmEvent.SabotageControlUnit,
                                                                                            AlarmEvent.SabotageCodeEntry,
                                                                                            AlarmEvent.Jamming
                                                                                        }
                                                                          }
                                                     }
            },
            { Contracts.Types.AlarmEventGroup.AlarmStay, new AlarmEventGroupSetting
                                                          {
                                                              IconResource = "SelsatiaIconAlarmArmedStay",
                                                              DisplayName = Resources.Resources.AlarmSystemEventAlarmArmedToStay,
                                                              HistoryResource = "AlarmSystemEventAlarmToStay",
                                                              GroupSection = AlarmEventGroupSection.Alarm,
                                                              OutputEvents = new AlarmEventGroupSetting.AreaState
                                                                             {
                                                                                 UiSortIndex = 3,
                                                                                 ArmStay = new[]
                                                                                           {
                                                                                               AlarmEvent.Burglar,
                                                                                               AlarmEvent.Sabotage,
                                                                                               AlarmEvent.SabotageControlUnit,
                                                                                               AlarmEvent.SabotageCodeEntry,
                                                                                               AlarmEvent.Jamming
                                                                                           }
                                                                             },
                                                              CmsRuleEvents = new AlarmEventGroupSetting.AreaState(),
                                                              UserRuleEvents = new AlarmEventGroupSetting.AreaState
                                                                               {
                                                                                   UiSortIndex = 3,
                                                                                   ArmStay = new[]
                                                                                             {
                                                                                                 AlarmEvent.Burglar,
                                                                                                 AlarmEvent.Sabotage,
                                                                                                 AlarmEvent.SabotageControlUnit,
                                                                                                 AlarmEvent.SabotageCodeEntry,
                                                                                                 AlarmEvent.Jamming
                                                                                             }
                                                                               }
                                                          }
            },
            { Contracts.Types.AlarmEventGroup.ArmAway, new AlarmEventGroupSetting
                                                       {
                                                           IconResource = "SelsatiaIconAlarmArmedAwayEvent",
                                                           DisplayName = Resources.Resources.AlarmSystemEventArmAway,
                                                           HistoryResource = "AlarmSystemEventArmAway",
                                                           GroupSection = AlarmEventGroupSection.States,
                                                           OutputEvents = new AlarmEventGroupSetting.AreaState
                                                                          {
                                                                              UiSortIndex = 2,
                                                                              ArmAway = new[] { AlarmEvent.ArmAway }
                                                                          },
                                                           CmsRuleEvents = new AlarmEventGroupSetting.AreaState
                                                                           {
                                                                               UiSortIndex = 2,
                                                                               ArmAway = new[] { AlarmEvent.ArmAway }
                                                                           },
                                                           UserRuleEvents = new AlarmEventGroupSetting.AreaState
                                                                            {
                                                                                UiSortIndex = 2,
                                                                                ArmAway = new[] { AlarmEvent.ArmAway }
                                                                            }
                                                       }
            },
            { Contracts.Types.AlarmEventGroup.ArmStay, new AlarmEventGroupSetting
                                                       {
                                                           IconResource = "SelsatiaIconAlarmArmedStayEvent",
                                                           DisplayName = Resources.Resources.AlarmSystemEventArmToStay,
                                                           HistoryResource = "AlarmSystemEventArmToStay",
                                                           GroupSection = AlarmEventGroupSection.States,
                                                           OutputEvents = new AlarmEventGroupSetting.AreaState
                                                                          {
                                                                              UiSortIndex = 4,
                                                                              ArmStay = new[] { AlarmEvent.ArmToStay }
                                                                          },
                                                           CmsRuleEvents = new AlarmEventGroupSetting.AreaState(),
                                                           UserRuleEvents = new AlarmEventGroupSetting.AreaState
                                                                            {
                                                                                UiSortIndex = 4,
                                                                                ArmStay = new[] { AlarmEvent.ArmToStay }
                                                                            }
                                                       }
            },
            { Contracts.Types.AlarmEventGroup.Chime, new AlarmEventGroupSetting
                                                     {
                                                         IconResource = "SelsatiaIconDeviceChime",
                                                         DisplayName = Resources.Resources.AlarmSystemEventChime,
                                                         HistoryResource = "AlarmSystemEventChime",
                                                         GroupSection = AlarmEventGroupSection.Event,
                                                         OutputEvents = new AlarmEventGroupSetting.AreaState
                                                                        {
                                                                            UiSortIndex = 5,
                                                                            Disarm = new[] { AlarmEvent.Chime }
                                                                        },
                                                         CmsRuleEvents = new AlarmEventGroupSetting.AreaState(),
                                                         UserRuleEvents = new AlarmEventGroupSetting.AreaState()
                                                     }
            },
            { Contracts.Types.AlarmEventGroup.Disarm, new AlarmEventGroupSetting
                                                      {
                                                          IconResource = "SelsatiaIconAlarmDisarmed",
                                                          DisplayName = Resources.Resources.AlarmSystemEventDisarm,
                                                          HistoryResource = "AlarmSystemEventDisarm",
                                                          GroupSection = AlarmEventGroupSection.States,
                                                          OutputEvents = new AlarmEventGroupSetting.AreaState
                                                                         {
                                                                             UiSortIndex = 6,
                                                                             Disarm = new[] { AlarmEvent.Disarm }
                                                                         },
                                                          CmsRuleEvents = new AlarmEventGroupSetting.AreaState
                                                                          {
                                                                              UiSortIndex = 3,
                                                                              Disarm = new[] { AlarmEvent.Disarm }
                                                                          },
                                                          UserRuleEvents = new AlarmEventGroupSetting.AreaState
                                                                           {
                                                                               UiSortIndex = 5,
                                                                               Disarm = new[] { AlarmEvent.Disarm }
                                                                           }
                                                      }
            },
            { Contracts.Types.AlarmEventGroup.FireAlarm, new AlarmEventGroupSetting
                                                    {
                                                        IconResource = "SelsatiaIconStatusFire",
                                                        DisplayName = Resources.Resources.AlarmSystemEventFire,
                                                        HistoryResource = "AlarmSystemEventFire",
                                                        GroupSection = AlarmEventGroupSection.Alarm,
                                                        OutputEvents = new AlarmEventGroupSetting.AreaState
                                                                       {
                                                                           UiSortIndex = 7,
                                                                           ArmAway = new[] { AlarmEvent.Fire },
                                                                           ArmStay = new[] { AlarmEvent.Fire },
                                                                           Disarm = new[] { AlarmEvent.Fire }
                                                                       },
                                                        CmsRuleEvents = new AlarmEventGroupSetting.AreaState
                                                                        {
                                                                            UiSortIndex = 4,
                                                                            ArmAway = new[] { AlarmEvent.Fire },
                                                                            ArmStay = new[] { AlarmEvent.Fire },
                                                                            Disarm = new[] { AlarmEvent.Fire }
                                                                        },
                                                        UserRuleEvents = new AlarmEventGroupSetting.AreaState
                                                                         {
                                                                             UiSortIndex = 6,
                                                                             ArmAway = new[] { AlarmEvent.Fire },
                                                                             ArmStay = new[] { AlarmEvent.Fire },
                                                                             Disarm = new[] { AlarmEvent.Fire }
                                                                         }
                                                    }
            },
            { Contracts.Types.AlarmEventGroup.InfoMessage, new AlarmEventGroupSetting
                                                           {
                                                               IconResource = "SelsatiaIconGeneralInfoMessage",
                                                               DisplayName = Resources.Resources.AlarmSystemEventInfoMessage,
                                                               HistoryResource = "AlarmSystemEventInfoMessage",
                                                               GroupSection = AlarmEventGroupSection.Alarm,
                                                               OutputEvents = new AlarmEventGroupSetting.AreaState
                                                                              {
                                                                                  UiSortIndex = 13,
                                                                                  ArmAway = new[]
                                                                                            {
                                                                                                AlarmEvent.LowBattery,
                                                                                                AlarmEvent.LowBatteryControlUnit,
                                                                                                AlarmEvent.MainPowerFailure,
                                                                                                AlarmEvent.SystemTrouble,
                                                                                                AlarmEvent.CommunicationTrouble,
                                                                                                AlarmEvent.Supervision
                                                                                            },
                                                                                  ArmStay = new[]
                                                                                            {
                                                                                                AlarmEvent.LowBattery,
                                                                                                AlarmEvent.LowBatteryControlUnit,
                                                                                                AlarmEvent.MainPowerFailure,
                                                                                                AlarmEvent.SystemTrouble,
                                                                                                AlarmEvent.CommunicationTrouble,
                                                                                                AlarmEvent.Supervision
                                                                                            },
                                                                                  Disarm = new[]
                                                                                           {
                                                                                               AlarmEvent.LowBattery,
                                                                                               AlarmEvent.LowBatteryControlUnit,
                                                                                               AlarmEvent.MainPowerFailure,
                                                                                               AlarmEvent.SystemTrouble,
                                                                                               AlarmEvent.CommunicationTrouble,
                                                                                               AlarmEvent.Sabotage,
                                                                                               AlarmEvent.SabotageControlUnit,
                                                                                               AlarmEvent.SabotageCodeEntry,
                                                                                               AlarmEvent.Supervision,
                                                                                               AlarmEvent.Jamming
                                                                                           }
                                                                              },
                                                               CmsRuleEvents = new AlarmEventGroupSetting.AreaState
                                                                               {
                                                                                   UiSortIndex = 10,
                                                                                   ArmAway = new[]
                                                                                             {
                                                                                                 AlarmEvent.LowBattery,
                                                                                                 AlarmEvent.LowBatteryControlUnit,
                                                                                                 AlarmEvent.MainPowerFailure,
                                                                                                 AlarmEvent.SystemTrouble,
                                                                                                 AlarmEvent.CommunicationTrouble,
                                                                                                 AlarmEvent.Supervision
                                                                                             }
                                                                               },
                                                               UserRuleEvents = new AlarmEventGroupSetting.AreaState
                                                                                {
                                                                                    UiSortIndex = 12,
                                                                                    ArmAway = new[]
                                                                                              {
                                                                                                  AlarmEvent.LowBattery,
                                                                                                  AlarmEvent.LowBatteryControlUnit,
                                                                                                  AlarmEvent.MainPowerFailure,
                                                                                                  AlarmEvent.SystemTrouble,
                                                                                                  AlarmEvent.CommunicationTrouble,
                                                                                                  AlarmEvent.Supervision
                                                                                              },
                                                                                    ArmStay = new[]
                                                                                              {
                                                                                                  AlarmEvent.LowBattery,
                                                                                                  AlarmEvent.LowBatteryControlUnit,
                                                                                                  AlarmEvent.MainPowerFailure,
                                                                                                  AlarmEvent.SystemTrouble,
                                                                                                  AlarmEvent.CommunicationTrouble,
                                                                                                  AlarmEvent.Supervision
                                                                                              },
                                                                                    Disarm = new[]
                                                                                             {
                                                                                                 AlarmEvent.LowBattery,
                                                                                                 AlarmEvent.LowBatteryControlUnit,
                                                                                                 AlarmEvent.MainPowerFailure,
                                                                                                 AlarmEvent.SystemTrouble,
                                                                                                 AlarmEvent.CommunicationTrouble,
                                                                                                 AlarmEvent.Sabotage,
                                                                                                 AlarmEvent.SabotageControlUnit,
                                                                                                 AlarmEvent.SabotageCodeEntry,
                                                                                                 AlarmEvent.Supervision,
                                                                                                 AlarmEvent.Jamming
                                                                                             }
                                                                                }
                                                           }
            },
            { Contracts.Types.AlarmEventGroup.MedicalAlarm, new AlarmEventGroupSetting
                                                       {
                                                           IconResource = "SelsatiaIconStatusMedical",
                                                           DisplayName = Resources.Resources.AlarmSystemEventMedical,
                                                           HistoryResource = "AlarmSystemEventMedical",
                                                           GroupSection = AlarmEventGroupSection.Alarm,
                                                           OutputEvents = new AlarmEventGroupSetting.AreaState
                                                                          {
                                                                              UiSortIndex = 10,
                                                                              ArmAway = new[] { AlarmEvent.Medical },
                                                                              ArmStay = new[] { AlarmEvent.Medical },
                                                                              Disarm = new[] { AlarmEvent.Medical }
                                                                          },
                                                           CmsRuleEvents = new AlarmEventGroupSetting.AreaState
                                                                           {
                                                                               UiSortIndex = 7,
                                                                               ArmAway = new[] { AlarmEvent.Medical },
                                                                               ArmStay = new[] { AlarmEvent.Medical },
                                                                               Disarm = new[] { AlarmEvent.Medical }
                                                                           },
                                                           UserRuleEvents = new AlarmEventGroupSetting.AreaState
                                                                            {
                                                                                UiSortIndex = 9,
                                                                                ArmAway = new[] { AlarmEvent.Medical },
                                                                                ArmStay = new[] { AlarmEvent.Medical },
                                                                                Disarm = new[] { AlarmEvent.Medical }
                                                                            }
                                                       }
            },
            { Contracts.Types.AlarmEventGroup.PanicAlarm, new AlarmEventGroupSetting
                                                     {
                                                         IconResource = "SelsatiaIconAlarmPanic",
                                                         DisplayName = Resources.Resources.AlarmSystemEventPanic,
                                                         HistoryResource = "AlarmSystemEventPanic",
                                                         GroupSection = AlarmEventGroupSection.Alarm,
                                                         OutputEvents = new AlarmEventGroupSetting.AreaState
                                                                        {
                                                                            UiSortIndex = 8,
                                                                            ArmAway = new[] { AlarmEvent.Panic },
                                                                            ArmStay = new[] { AlarmEvent.Panic },
                                                                            Disarm = new[] { AlarmEvent.Panic }
                                                                        },
                                                         CmsRuleEvents = new AlarmEventGroupSetting.AreaState
                                                                         {
                                                                             UiSortIndex = 5,
                                                                             ArmAway = new[] { AlarmEvent.Panic },
                                                                             ArmStay = new[] { AlarmEvent.Panic },
                                                                             Disarm = new[] { AlarmEvent.Panic }
                                                                         },
                                                         UserRuleEvents = new AlarmEventGroupSetting.AreaState
                                                                          {
                                                                              UiSortIndex = 7,
                                                                              ArmAway = new[] { AlarmEvent.Panic },
                                                                              ArmStay = new[] { AlarmEvent.Panic },
                                                                              Disarm = new[] { AlarmEvent.Panic }
                                                                          }
                                                     }
            },
            { Contracts.Types.AlarmEventGroup.TechnicalAlarm, new AlarmEventGroupSetting
                                                         {
                                                             IconResource = "SelsatiaIconAlarmTechnical",
                                                             DisplayName = Resources.Resources.AlarmSystemEventTechnicalAlarm,
                                                             HistoryResource = "AlarmSystemEventTechnicalAlarm",
                                                             GroupSection = AlarmEventGroupSection.Alarm,
                                                             OutputEvents = new AlarmEventGroupSetting.AreaState
                                                                            {
                                                                                UiSortIndex = 12,
                                                                                ArmAway = new[] { AlarmEvent.TechnicalAlarm },
                                                                                ArmStay = new[] { AlarmEvent.TechnicalAlarm },
                                                                                Disarm = new[] { AlarmEvent.TechnicalAlarm }
                                                                            },
                                                             CmsRuleEvents = new AlarmEventGroupSetting.AreaState
                                                                             {
                                                                                 UiSortIndex = 9,
                                                                                 ArmAway = new[] { AlarmEvent.TechnicalAlarm }
                                                                             },
                                                             UserRuleEvents = new AlarmEventGroupSetting.AreaState
                                                                              {
                                                                                  UiSortIndex = 11,
                                                                                  ArmAway = new[] { AlarmEvent.TechnicalAlarm },
                                                                                  ArmStay = new[] { AlarmEvent.TechnicalAlarm },
                                                                                  Disarm = new[] { AlarmEvent.TechnicalAlarm }
                                                                              }
                                                         }
            },
            { Contracts.Types.AlarmEventGroup.TechnicalAlarmUrgent, new AlarmEventGroupSetting
                                                               {
                                                                   IconResource = "SelsatiaIconAlarmTechnicalUrgent",
                                                                   DisplayName = Resources.Resources.AlarmSystemEventTechnicalUrgent,
                                                                   HistoryResource = "AlarmSystemEventTechnicalUrgent",
                                                                   GroupSection = AlarmEventGroupSection.Alarm,
                                                                   OutputEvents = new AlarmEventGroupSetting.AreaState
                                                                                  {
                                                                                      UiSortIndex = 11,
                                                                                      ArmAway = new[] { AlarmEvent.TechnicalUrgent },
                                                                                      ArmStay = new[] { AlarmEvent.TechnicalUrgent },
                                                                                      Disarm = new[] { AlarmEvent.TechnicalUrgent }
                                                                                  },
                                                                   CmsRuleEvents = new AlarmEventGroupSetting.AreaState
                                                                                   {
                                                                                       UiSortIndex = 8,
                                                                                       ArmAway = new[] { AlarmEvent.TechnicalUrgent }
                                                                                   },
                                                                   UserRuleEvents = new AlarmEventGroupSetting.AreaState
                                                                                    {
                                                                                        UiSortIndex = 10,
                                                                                        ArmAway = new[] { AlarmEvent.TechnicalUrgent },
                                                                                        ArmStay = new[] { AlarmEvent.TechnicalUrgent },
                                                                                        Disarm = new[] { AlarmEvent.TechnicalUrgent }
                                                                                    }
                                                               }
            },
            { Contracts.Types.AlarmEventGroup.VitalAlarm, new AlarmEventGroupSetting
                                                     {
                                                         IconResource = "SelsatiaIconAlarmVital",
                                                         DisplayName = Resources.Resources.AlarmSystemPresenceAlarm,
                                                         HistoryResource = "AlarmSystemEventVital",
                                                         GroupSection = AlarmEventGroupSection.Alarm,
                                                         OutputEvents = new AlarmEventGroupSetting.AreaState
                                                                        {
                                                                            UiSortIndex = 9,
                                                                            ArmStay = new[] { AlarmEvent.Vital },
                                                                            Disarm = new[] { AlarmEvent.Vital }
                                                                        },
                                                         CmsRuleEvents = new AlarmEventGroupSetting.AreaState
                                                                         {
                                                                             UiSortIndex = 6,
                                                                             ArmStay = new[] { AlarmEvent.Vital },
                                                                             Disarm = new[] { AlarmEvent.Vital }
                                                                         },
                                                         UserRuleEvents = new AlarmEventGroupSetting.AreaState
                                                                          {
                                                                              UiSortIndex = 8,
                                                                              ArmStay = new[] { AlarmEvent.Vital },
                                                                              Disarm = new[] { AlarmEvent.Vital }
                                                                          }
                                                     }
            }
        };

        /// <summary>
        ///     Create the view models for all output rules.
        /// </summary>
        public static IList<AlarmEventGroupViewModel> CreateOutputViewModels()
        {
            // Every entry has at least one output event, so all 13 groups come back. They are
            // ordered by output index 1 to 13: AlarmAway, ArmAway, AlarmStay, ArmStay, Chime,
            // Disarm, FireAlarm, PanicAlarm, VitalAlarm, MedicalAlarm, TechnicalAlarmUrgent,
            // TechnicalAlarm, InfoMessage. Each call builds a new list with new view models, so a
            // caller can change its list without affecting any other caller's.
            return CreateViewModels(viewType => viewType.OutputEvents);
        }

        /// <summary>
        ///     Create the view models for all cms rules.
        /// </summary>
        public static IList<AlarmEventGroupViewModel> CreateCmsRuleViewModels()
        {
            // Three entries have an empty cms state, so this returns 10 view models. Their cms
            // indices run 1 to 10: AlarmAway, ArmAway, Disarm, FireAlarm, PanicAlarm, VitalAlarm,
            // MedicalAlarm, TechnicalAlarmUrgent, TechnicalAlarm, InfoMessage. Because those
            // indices have no gaps, each group's index equals its 1-based position in this list.
            return CreateViewModels(viewType => viewType.CmsRuleEvents);
        }

        /// <summary>
        ///     Create the view models for all user rules.
        /// </summary>
        public static IList<AlarmEventGroupViewModel> CreateUserRuleViewModels()
        {
            // Returns 12 view models with user indices 1 to 12: AlarmAway, ArmAway, AlarmStay,
            // ArmStay, Disarm, FireAlarm, PanicAlarm, VitalAlarm, MedicalAlarm,
            // TechnicalAlarmUrgent, TechnicalAlarm, InfoMessage. The same group often sits at a
            // different position in each kind's list; Disarm, for example, is 6th for outputs, 3rd
            // for cms rules and 5th here.
            return CreateViewModels(viewType => viewType.UserRuleEvents);
        }

        /// <summary>
        /// Merges the output arm-away events of the given groups into one set of names. For
        /// example, AlarmAway contributes five events and InfoMessage six different ones, so
        /// (AlarmAway, InfoMessage) yields the names of 11 distinct events. Calling with no
        /// arguments gives an empty params array, so the loop in GetGroupEvents never runs and the
        /// result is empty.
        /// </summary>
        public static IEnumerable<string> GetOutputEventsArmAway(params Contracts.Types.AlarmEventGroup[] alarmEventGroups)
        {
            // The dictionary indexer throws KeyNotFoundException for any group value that is not
            // one of the table's 13 keys. Because GetGroupEvents runs its loop before returning,
            // that exception is raised by this call, not later when the result is enumerated.
            return GetGroupEvents(@event => EventDictionary[@event].OutputEvents.ArmAway, alarmEventGroups);
        }

        /// <summary>
        /// Only entries whose output state sets ArmStay contribute anything. AlarmAway and ArmAway
        /// leave it null, so GetOutputEventsArmStay(AlarmAway) returns an empty sequence rather
        /// than failing.
        /// </summary>
        public static IEnumerable<string> GetOutputEventsArmStay(params Contracts.Types.AlarmEventGroup[] alarmEventGroups)
        {
            // AlarmStay contributes the same five events here that AlarmAway contributes for
            // arm-away, and ArmStay contributes the single ArmToStay event.
            return GetGroupEvents(@event => EventDictionary[@event].OutputEvents.ArmStay, alarmEventGroups);
        }

        /// <summary>
        /// Chime only has events in this output disarm state. InfoMessage lists 10 events here: its
        /// six armed-state events plus Sabotage, SabotageControlUnit, SabotageCodeEntry and
        /// Jamming. So (InfoMessage, Chime) yields the names of 11 distinct events.
        /// </summary>
        public static IEnumerable<string> GetOutputEventsDisarm(params Contracts.Types.AlarmEventGroup[] alarmEventGroups)
        {
            // FireAlarm, MedicalAlarm, PanicAlarm, TechnicalAlarm and TechnicalAlarmUrgent each
            // list their one event in all three output states, so each adds exactly one name
            // regardless of which state is asked for.
            return GetGroupEvents(@event => EventDictionary[@event].OutputEvents.Disarm, alarmEventGroups);
        }

        /// <summary>
        /// In the cms table, TechnicalAlarm, TechnicalAlarmUrgent and InfoMessage set only ArmAway.
        /// They contribute here but return nothing from the cms arm-stay and disarm getters.
        /// </summary>
        public static IEnumerable<string> GetCmsRuleEventsArmAway(params Contracts.Types.AlarmEventGroup[] alarmEventGroups)
        {
            // AlarmAway adds its five events and ArmAway adds ArmAway. VitalAlarm has no cms
            // arm-away list, so it adds nothing.
            return GetGroupEvents(@event => EventDictionary[@event].CmsRuleEvents.ArmAway, alarmEventGroups);
        }

        /// <summary>
        /// AlarmStay, ArmStay and Chime have an empty cms state, so asking for any of them here
        /// adds nothing. FireAlarm, MedicalAlarm, PanicAlarm and VitalAlarm each add their single
        /// event.
        /// </summary>
        public static IEnumerable<string> GetCmsRuleEventsArmStay(params Contracts.Types.AlarmEventGroup[] alarmEventGroups)
        {
            return GetGroupEvents(@event => EventDictionary[@event].CmsRuleEvents.ArmStay, alarmEventGroups);
        }

        /// <summary>
        /// Contributors are Disarm, FireAlarm, MedicalAlarm, PanicAlarm and VitalAlarm, one event
        /// each. For example, (Disarm, FireAlarm, InfoMessage) yields two names, because
        /// InfoMessage has no cms disarm list.
        /// </summary>
        public static IEnumerable<string> GetCmsRuleEventsDisarm(params Contracts.Types.AlarmEventGroup[] alarmEventGroups)
        {
            return GetGroupEvents(@event => EventDictionary[@event].CmsRuleEvents.Disarm, alarmEventGroups);
        }

        /// <summary>
        /// VitalAlarm sets no ArmAway list in any rule kind, so it never adds anything here.
        /// Chime's user state is empty, so it adds nothing either.
        /// </summary>
        public static IEnumerable<string> GetUserRuleEventsArmAway(params Contracts.Types.AlarmEventGroup[] alarmEventGroups)
        {
            // Unlike in the cms table, the technical groups and InfoMessage here also have
            // arm-stay and disarm lists, so the user getters return events for them in all three
            // states.
            return GetGroupEvents(@event => EventDictionary[@event].UserRuleEvents.ArmAway, alarmEventGroups);
        }

        /// <summary>
        /// AlarmStay adds Burglar, Sabotage, SabotageControlUnit, SabotageCodeEntry and Jamming,
        /// and ArmStay adds ArmToStay. AlarmAway and ArmAway leave this state null and add nothing.
        /// </summary>
        public static IEnumerable<string> GetUserRuleEventsArmStay(params Contracts.Types.AlarmEventGroup[] alarmEventGroups)
        {
            // Repeating a group, as in (FireAlarm, FireAlarm), adds the Fire name twice, but the
            // set keeps only one copy.
            return GetGroupEvents(@event => EventDictionary[@event].UserRuleEvents.ArmStay, alarmEventGroups);
        }

        /// <summary>
        /// InfoMessage adds ten events here, the same list as its output disarm state. Disarm adds
        /// one more, so (InfoMessage, Disarm) yields the names of 11 distinct events.
        /// </summary>
        public static IEnumerable<string> GetUserRuleEventsDisarm(params Contracts.Types.AlarmEventGroup[] alarmEventGroups)
        {
            return GetGroupEvents(@event => EventDictionary[@event].UserRuleEvents.Disarm, alarmEventGroups);
        }

        /// <summary>
        /// The identifier must equal the enum member name exactly, with case-sensitive ordinal
        /// comparison, for example "AlarmStay". Single throws if no key matches, so an unknown or
        /// null identifier raises InvalidOperationException instead of returning null.
        /// </summary>
        public static string GetHistoryResource(string identifier)
        {
            // Finding the key scans all 13 keys, calling ToString on each, and Single keeps
            // scanning after a match to make sure there is no second one. The dictionary is then
            // indexed with the found key. For example, "AlarmStay" returns
            // "AlarmSystemEventAlarmToStay", a key string, not resolved text.
            return EventDictionary[EventDictionary.Keys.Single(key => key.ToString().Equals(identifier))].HistoryResource;
        }

        /// <summary>
        /// Matches the identifier exactly as GetHistoryResource does and fails the same way on an
        /// unknown name, but returns the stored display text rather than a resource key.
        /// </summary>
        public static string GetDisplayName(string identifier)
        {
            // The text comes from a Resources property that was read when the table was built, so
            // it keeps that first value. For example, "VitalAlarm" returns the text stored from
            // AlarmSystemPresenceAlarm.
            return EventDictionary[EventDictionary.Keys.Single(key => key.ToString().Equals(identifier))].DisplayName;
        }

        /// <summary>
        /// Returns the group's output sort index. For example, "TechnicalAlarmUrgent" gives 11 and
        /// "Chime" gives 5. The output indices run 1 to 13 with no gaps, so the value equals the
        /// group's 1-based position in CreateOutputViewModels.
        /// </summary>
        public static int GetOutputEventUiSortIndex(string identifier)
        {
            // Uses the same name lookup as the getters above, so an unknown name throws instead of
            // yielding a default index.
            return EventDictionary[EventDictionary.Keys.Single(key => key.ToString().Equals(identifier))].OutputEvents.UiSortIndex;
        }

        /// <summary>
        /// For a group whose cms state is empty the entry still exists, so no exception is thrown.
        /// Its UiSortIndex was never set and reads 0. For example, "Chime" returns 0, while
        /// "Disarm" returns 3.
        /// </summary>
        public static int GetCmsRuleEventUiSortIndex(string identifier)
        {
            // A result of 0 marks a group that CreateCmsRuleViewModels leaves out, because every
            // listed cms group has an index from 1 to 10.
            return EventDictionary[EventDictionary.Keys.Single(key => key.ToString().Equals(identifier))].CmsRuleEvents.UiSortIndex;
        }

        /// <summary>
        /// Returns the user-rule sort index. For example, "InfoMessage" gives 12 here, against 13
        /// for outputs and 10 for cms rules. "Chime" gives 0 because its user state is empty.
        /// </summary>
        public static int GetUserRuleEventUiSortIndex(string identifier)
        {
            // Like the other index getters, this reads a field of the entry's AreaState, which is
            // never null because every table entry sets all three rule kinds.
            return EventDictionary[EventDictionary.Keys.Single(key => key.ToString().Equals(identifier))].UserRuleEvents.UiSortIndex;
        }

        /// <summary>
        /// The selector picks one rule kind from a setting. It is called up to three times per
        /// entry in the filter and once more per kept group to read the sort index; the three
        /// callers pass plain property reads. ToArray materializes the kept keys before any view
        /// model is built. The first constructor argument is the enum member name, the form the
        /// identifier-based getters above compare against. DisplayName, IconResource and
        /// GroupSection are passed straight from the entry.
        /// </summary>
        private static IList<AlarmEventGroupViewModel> CreateViewModels(Func<AlarmEventGroupSetting, AlarmEventGroupSetting.AreaState> receiveAreaState)
        {
            // Only groups with at least one event in some arming state for the chosen rule kind
            // become view models. An AreaState left as new AreaState() has null lists, so the
            // null-conditional checks treat it as empty and drop the group. For example, Chime
            // only shows up for outputs, and AlarmStay and ArmStay do not appear for cms rules.
            // The list is sorted by the UiSortIndex of that rule kind, so the same group can sit
            // at different positions in different lists. OrderBy is a stable sort, so two groups
            // with the same index keep their dictionary enumeration order.
            return EventDictionary.Where(kvp => (receiveAreaState(kvp.Value).ArmAway?.Any() == true) ||
                                                (receiveAreaState(kvp.Value).ArmStay?.Any() == true) ||
                                                (receiveAreaState(kvp.Value).Disarm?.Any() == true)).Select(kvp => kvp.Key).ToArray().Select(alarmEventGroup => new AlarmEventGroupViewModel(alarmEventGroup.ToString(), EventDictionary[alarmEventGroup].DisplayName, EventDictionary[alarmEventGroup].IconResource, receiveAreaState(EventDictionary[alarmEventGroup]).UiSortIndex, EventDictionary[alarmEventGroup].GroupSection)).OrderBy(vm => vm.UiSortIndex).ToList();
        }

        /// <summary>
        /// Shared worker for the nine event getters. Each caller passes a selector that looks up
        /// one rule kind and one arming state for a group. Groups are processed in argument order.
        /// A null list from the selector becomes an empty list, so a group with no events in that
        /// state adds nothing. Each event is turned into a name by AlarmEventFactory.GetUniqueName.
        /// </summary>
        private static IEnumerable<string> GetGroupEvents(Func<Contracts.Types.AlarmEventGroup, IEnumerable<AlarmEvent>> receiveAlarmEvents, params Contracts.Types.AlarmEventGroup[] alarmGroupEvents)
        {
            // A HashSet with the default string comparer, which is case-sensitive and ordinal,
            // removes duplicates. A name produced by two groups, or by one group passed twice,
            // appears once.
            var result = new HashSet<string>();
            // The loop runs to completion inside this call. A missing key, or a null array passed
            // in place of the params arguments, fails here rather than when the caller enumerates
            // the result.
            foreach (var @event in alarmGroupEvents)
            {
                (receiveAlarmEvents(@event) ?? new List<AlarmEvent>()).Select(AlarmEventFactory.GetUniqueName).ForEach(almEvnt => result.Add(almEvnt));
            }
            // The set itself is returned, typed as IEnumerable<string>. Its enumeration order is
            // not guaranteed, so callers should not rely on the names following argument or table
            // order.
            return result;
        }

        #region Nested type: AlarmEventGroupSetting

        /// <summary>
        /// Private to the factory, so its internal setters are reachable only from this class.
        /// Instances are created only by the object initializers in EventDictionary.
        /// </summary>
        private class AlarmEventGroupSetting
        {
            /// <summary>
            /// Resource key of the group's icon, kept as a string and passed unchanged to each view
            /// model; it is not resolved here.
            /// </summary>
            internal string IconResource
            {
                get;
                set;
            }

            /// <summary>
            /// Localized text stored when the table is built. Both the view models and
            /// GetDisplayName return this stored string.
            /// </summary>
            internal string DisplayName
            {
                get;
                set;
            }

            /// <summary>
            /// A resource key string, unlike DisplayName, which holds resolved text.
            /// GetHistoryResource returns it as is.
            /// </summary>
            internal string HistoryResource
            {
                get;
                set;
            }

            /// <summary>
            /// The table uses three sections: Event for Chime only, States for ArmAway, ArmStay and
            /// Disarm, and Alarm for the other ten groups. The value goes to each view model.
            /// </summary>
            internal AlarmEventGroupSection GroupSection
            {
                get;
                set;
            }

            /// <summary>
            /// Read by CreateOutputViewModels, GetOutputEventUiSortIndex and the three
            /// GetOutputEvents getters, all without a null check, so each entry must set it.
            /// </summary>
            internal AreaState OutputEvents
            {
                get;
                set;
            }

            /// <summary>
            /// Read by the cms view-model builder, the cms index getter and the three cms event
            /// getters. AlarmStay, ArmStay and Chime set it to an empty AreaState, which keeps them
            /// out of the cms view-model list.
            /// </summary>
            internal AreaState CmsRuleEvents
            {
                get;
                set;
            }

            /// <summary>
            /// Read by the user-rule builder and getters. Only Chime has an empty state here.
            /// </summary>
            internal AreaState UserRuleEvents
            {
                get;
                set;
            }

            #region Nested type: AreaState

            /// <summary>
            /// Describes one rule kind for one group: a sort index and an event list for each
            /// arming state. A state that is not set stays null. In the table a state is either
            /// left unset or given at least one event, never an empty array.
            /// </summary>
            internal class AreaState
            {
                /// <summary>
                /// Within each rule kind, the indices of non-empty states form the run 1, 2, 3, …
                /// with no gaps or repeats. An empty state leaves this at the int default 0.
                /// </summary>
                internal int UiSortIndex
                {
                    get;
                    set;
                }

                /// <summary>
                /// Events that apply when the area is armed away. Null means none, and both
                /// CreateViewModels and GetGroupEvents treat null as empty.
                /// </summary>
                internal IEnumerable<AlarmEvent> ArmAway
                {
                    get;
                    set;
                }

                /// <summary>
                /// Events that apply when the area is armed to stay. Null means none. AlarmAway,
                /// ArmAway and Chime never set it in any rule kind.
                /// </summary>
                internal IEnumerable<AlarmEvent> ArmStay
                {
                    get;
                    set;
                }

                /// <summary>
                /// Events that apply while the area is disarmed. Null means none. Chime's output
                /// state has only this list, holding the Chime event.
                /// </summary>
                internal IEnumerable<AlarmEvent> Disarm
                {
                    get;
                    set;
                }
            }

            #endregion
        }

        #endregion
    }
}
