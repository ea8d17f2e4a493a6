/*
 * Builds one alarm-system configuration XML document by appending elements into a single template
 * XElement held for the lifetime of the object. The constructor fixes that template: either the
 * one passed in or the root of an embedded template resource. Every Serialize method then writes
 * into one of its sections (users, components, translations, security areas, global settings,
 * system events, reporting groups, time slots), reached through extension methods on the template.
 * Most named items also get a Translation entry whose RefId matches their Id. Some calls depend on
 * order: keypad ids can only be attached to security areas already serialized, and component
 * indexes cover only the components present when SerializeUniqueComponentIndex runs.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.User.Model;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using System;
using System.ComponentModel;
using Selsatia.Sollemex.Modules.AlarmSystem.Enumerations;
using Selsatia.Sollemex.Modules.AlarmSystem.Extensions;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Parser;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Parser.As2Config;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Channels;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Parser.As2Config
{
    /// <summary>
    /// Stateful writer: the public methods mutate and return the same template instance, so one
    /// parser instance accumulates one configuration and repeated calls append rather than replace.
    /// </summary>
    public class As2ConfigParser : IAs2ConfigParser
    {
        /// <summary>
        /// Sub-device parsers consulted by SerializeControlUnit; each one whose CanSerialize
        /// accepts the sub-device contributes elements.
        /// </summary>
        private readonly IEnumerable<IComponentParser<IAlarmSystemSubDeviceModel>> deviceParsers;
        /// <summary>
        /// Component parsers, used the same way by SerializeComponent.
        /// </summary>
        private readonly IEnumerable<IComponentParser<IAlarmComponentModel>> componentParsers;
        /// <summary>
        /// The document being built; never null after construction, and shared and mutated by every
        /// Serialize method.
        /// </summary>
        private readonly XElement template;

        public As2ConfigParser(XElement template, IEnumerable<IComponentParser<IAlarmSystemSubDeviceModel>> deviceParsers, IEnumerable<IComponentParser<IAlarmComponentModel>> componentParsers)
        {
            this.deviceParsers = deviceParsers;
            this.componentParsers = componentParsers;

            // A null template falls back to the embedded template text, so callers may pass null
            // to start from the default document.
            if (template != null)
            {
                this.template = template;
            }
            else
            {
                this.template = XDocument.Parse(NotTranslatedResources.SpecializedXmlTemplates.As2ConfigTemplate).Root;
            }
        }

        /// <summary>
        /// Builds a Translation element keyed by RefId and Type with ten children, lang_1 to
        /// lang_10, each holding the same name passed through Truncate with the MCU string-length
        /// setting. For example, name "Hall", id "3" and type "USER_NAME" give RefId="3"
        /// Type="USER_NAME" with all ten children "Hall". It is static and does not touch the
        /// template; callers add the result to the translations section.
        /// </summary>
        public static XElement SerializeTranslation(string name, string id, string type)
        {
            var translation = new XElement("Translation", new XAttribute("RefId", id),
                new XAttribute("Type", type));

            for (int language = 1; language <= 10; language++)
            {
                var nameValue = new XElement("lang_" + language, name.Truncate(Properties.Settings.Default.MaxMcuSupportedStringLength));
                translation.Add(nameValue);
            }

            return translation;
        }

        /// <summary>
        /// Same ten-language shape as SerializeTranslation, with Type fixed to COMPONENT, but
        /// lang_1 gets the firstLanguage text and lang_2 to lang_10 get the English text; both end
        /// in the area number, and neither is truncated.
        /// </summary>
        public static XElement SerializeExternalDetectorTranslation(int securityArea, string id)
        {
            var firstLanguage = "Externer Melder - Bereich " + securityArea;
            var englishValue = "external device - area " + securityArea;

            var translation = new XElement("Translation", new XAttribute("RefId", id),
                new XAttribute("Type", "COMPONENT"));

            for (int language = 1; language <= 10; language++)
            {
                var valueContainer = new XElement("lang_" + language);
                valueContainer.Value = language == 1 ? firstLanguage : englishValue;
                translation.Add(valueContainer);
            }

            return translation;
        }

        /// <summary>
        /// Adds the user element and its USER_NAME translation, both keyed by id, and returns the
        /// whole template rather than the new user element. Pass -1 as timeSlotId to leave out
        /// AssignedTimeSlot.
        /// </summary>
        public XElement SerializeUser(IUserModel user, IUserGroupModel group, int id, int timeSlotId)
        {
            template.GetUsersNode().Add(SerializeSingleUser(user, group, id, timeSlotId));
            template.GetTranslationsNode().Add(SerializeTranslation(user.EntityName, id.ToString(), "USER_NAME"));

            return template;
        }

        /// <summary>
        /// Lets every device parser that accepts the sub-device serialize it, with the sub-device
        /// as its own parent and no security area. Elements named Translation go to the
        /// translations section and all others to components. If several parsers accept the same
        /// sub-device, all their outputs are added, in parser order.
        /// </summary>
        public XElement SerializeControlUnit(IAlarmSystemSubDeviceModel subDevice, IEnumerable<IChannelModel> associatedChannels)
        {
            var components = this.template.GetComponentsNode();
            var translations = this.template.GetTranslationsNode();

            foreach (var component in deviceParsers
                .Where(p => p.CanSerialize(subDevice, associatedChannels))
                .SelectMany(p => p.Serialize(subDevice, associatedChannels, subDevice, null)))
            {
                if (component.Name != "Translation")
                {
                    components.Add(component);
                }
                else
                {
                    translations.Add(component);
                }
            }

            return this.template;
        }

        /// <summary>
        /// Same routing as SerializeControlUnit but with the component parsers, passing the real
        /// parent device and the component's security area through to Serialize.
        /// </summary>
        public XElement SerializeComponent(IAlarmSystemSubDeviceModel parent, IAlarmComponentModel alarmComponent, IEnumerable<IChannelModel> associatedChannels, ISecurityAreaModel associatedSecurityArea)
        {
            var components = this.template.GetComponentsNode();
            var translations = this.template.GetTranslationsNode();

            foreach (var component in componentParsers
                .Where(p => p.CanSerialize(alarmComponent, associatedChannels))
                .SelectMany(p => p.Serialize(alarmComponent, associatedChannels, parent, associatedSecurityArea)))
            {
                if (component.Name != "Translation")
                {
                    components.Add(component);
                }
                else
                {
                    translations.Add(component);
                }
            }

            return this.template;
        }

        /// <summary>
        /// Appends one SecurityArea element and a SECURITY_AREA translation, both using the Id from
        /// GetIdFromSecurityArea. The area's UiType must be one of the four handled there, or an
        /// exception is thrown before anything is added. Each id sequence becomes a list of User or
        /// Component children, and an empty sequence yields an empty container element.
        /// </summary>
        public XElement SerializeSecurityArea(ISecurityAreaModel securityArea,
            IEnumerable<string> assignedUsers,
            IEnumerable<string> assignedComponentIds,
            bool isVitalAlarmCodeEnabled,
            bool isFireAlarmCodeEnabled,
            bool isPanicAlarmCodeEnabled,
            bool isMedicalAlarmCodeEnabled,
            IEnumerable<string> chimedComponentIds,
            IEnumerable<string> doorEntryDeviceComponentIds,
            IEnumerable<string> twoTriggerComponentIds)
        {
            // Several attributes are derived rather than copied: IsAwayArmingByKefobEnabled is the
            // inverse of Inevitability, and EntryDelayTimeArmed and ExitDelayTime both take Delay.
            // TwoTriggerDetectionTimeFrame is TwoTriggerTime only when TwoTrigger is set and "0"
            // otherwise; for example, TwoTrigger false with TwoTriggerTime 30 still writes 0.
            var securityAreaXml = new XElement("SecurityArea", new XAttribute("Id", GetIdFromSecurityArea(securityArea)),
               new XAttribute("Name", securityArea.EntityName.Truncate(Properties.Settings.Default.MaxMcuSupportedStringLength)),
                 new XAttribute("IsInevitabilityModeActive", securityArea.Inevitability),
                new XAttribute("IsStayArmedModeEnabled", securityArea.StayArmed),
                new XAttribute("IsAwayArmingByKefobEnabled", !securityArea.Inevitability),
                new XAttribute("ArmingPriority", XmlConvert.ToString(securityArea.ArmingOrder)),
                new XAttribute("EntryDelayTimeArmed", securityArea.Delay),
                new XAttribute("DelayTimeStayArmed", securityArea.PreAlarmDuration),
                new XAttribute("ExitDelayTime", securityArea.Delay),
                new XAttribute("TwoTriggerDetectionTimeFrame", securityArea.TwoTrigger ? XmlConvert.ToString(securityArea.TwoTriggerTime) : "0"),
                new XAttribute("IsPanicAlarmCodeEnabled", isPanicAlarmCodeEnabled),
                new XAttribute("IsFireAlarmCodeEnabled", isFireAlarmCodeEnabled),
                new XAttribute("IsMedicalAlarmCodeEnabled", isMedicalAlarmCodeEnabled),
                new XAttribute("IsVitalAlarmCodeEnabled", isVitalAlarmCodeEnabled),
                new XElement("AssignedUsers", assignedUsers.Select(id => new XElement("User", new XAttribute("Id", id)))),
                new XElement("AssignedComponents", assignedComponentIds.Select(id => new XElement("Component", new XAttribute("Id", id)))),
                new XElement("EntranceProcessComponents", doorEntryDeviceComponentIds.Select(id => new XElement("Component", new XAttribute("Id", id)))),
                new XElement("ChimeComponents", chimedComponentIds.Select(id => new XElement("Component", new XAttribute("Id", id)))),
                new XElement("TwoTriggerComponents", twoTriggerComponentIds.Select(id => new XElement("Component", new XAttribute("Id", id))))
            );

            template.GetSecurityAreasNode().Add(securityAreaXml);
            template.GetTranslationsNode().Add(SerializeTranslation(securityArea.EntityName, GetIdFromSecurityArea(securityArea), "SECURITY_AREA"));

            return this.template;
        }

        /// <summary>
        /// Appends a fixed, ordered list of child elements to the global settings section and
        /// returns that section, not the whole template; calling it twice appends every setting
        /// again. Some values are constants written whatever the sub-device holds: CodeLength 4,
        /// NumOfWrongCodeEntries 6, MainPowerFailureNotificationDelay 15, SupervisionTimeout 21 and
        /// IsBypassForCommChnlEnabled true.
        /// </summary>
        public XElement SerializeGlobalSettings(IAlarmSystemSubDeviceModel subDevice)
        {
            var globalSettings = template.GetGlobalSettingsNode();

            globalSettings.Add(new XElement("SystemLanguage", subDevice.SystemLanguage));
            globalSettings.Add(new XElement("IsVDSConform", subDevice.VdsConformity));
            globalSettings.Add(new XElement("IsBypassEnabled", subDevice.BypassActive));
            globalSettings.Add(new XElement("IsBypassForCommChnlEnabled", true));
            globalSettings.Add(new XElement("IsFlashNotificationEnabled", subDevice.AlertingOutDoorSireneOpticalConfirmation));
            globalSettings.Add(new XElement("AcousticalAlarmingDurationOutdSiren", subDevice.AlertingOutDoorSireneAcousticSignalDuration));
            globalSettings.Add(new XElement("AcousticalAlarmingDurationIndoorSiren", subDevice.AlertingInDoorSireneAcousticSignalDuration));
            globalSettings.Add(new XElement("OpticalAlarmingDurationOutdSiren", subDevice.AlertingOutDoorSireneOpticalSignalDuration));
            globalSettings.Add(new XElement("CodeLength", 4));
            globalSettings.Add(new XElement("PanicCode", subDevice.PanicAlarmPinCode));
            globalSettings.Add(new XElement("FireCode", subDevice.FireAlarmPinCode));
            globalSettings.Add(new XElement("MedicalCode", subDevice.MedicalAlarmPinCode));
            globalSettings.Add(new XElement("VitalCode", subDevice.VitalAlarmPinCode));

            globalSettings.Add(new XElement("IsTimeDateSettingManual", subDevice.ManualTimeSettingAtKeypad));
            // Only the TwentyFourHours value maps to true; any other TimeFormatType writes false.
            globalSettings.Add(new XElement("IsTimeDisplayFormat24", subDevice.TimeDisplayFormat == TimeFormatType.TwentyFourHours));
            // The enum is turned into text through the TypeDescriptor converter registered for
            // DateFormatType, so the written value follows that converter rather than a plain
            // ToString call.
            string dateFormat = (string)TypeDescriptor.GetConverter(typeof(DateFormatType)).ConvertTo(subDevice.DateDisplayFormat, typeof(string));
            globalSettings.Add(new XElement("DateDisplayFormat", dateFormat));

            globalSettings.Add(new XElement("NumOfWrongCodeEntries", 6));
            globalSettings.Add(new XElement("MainPowerFailureNotificationDelay", 15));
            // SerializeGSMSettings also gates the GSM flags by ActivateGsm, so with GSM off,
            // voice, SMS and data are written as false whatever the configuration holds.
            globalSettings.Add(SerializeGSMSettings(subDevice.ActivateGsm, subDevice.GsmConfiguration));
            globalSettings.Add(SerializePSTNSettings(subDevice));
            globalSettings.Add(SerializeETHSettings(subDevice));
            string forwardLoudness = (string)TypeDescriptor.GetConverter(typeof(TypeEventForwardingLoudnessType)).ConvertTo(subDevice.FwdToOtherSaLoudnessType, typeof(string));
            globalSettings.Add(new XElement("FwdToOtherSALoudnessType", forwardLoudness));
            // The company name and telephone number are truncated to the keypad limits and joined
            // by a newline; see GenerateServiceInfo.
            globalSettings.Add(new XElement("ServiceInfo", GenerateServiceInfo(subDevice.CompanyName, subDevice.TelephoneNumber)));
            // Written as the inverse of UseRFFrequenceHopping: hopping on writes false, hopping
            // off writes true.
            globalSettings.Add(new XElement("UseRussianISMRegulations", !subDevice.UseRFFrequenceHopping));
            globalSettings.Add(new XElement("SupervisionTimeout", 21));
            globalSettings.Add(SerializeVitalAlarmSettings(subDevice));

            return globalSettings;
        }

        /// <summary>
        /// Finds the system event whose EventType equals the key's string and whose AreaState
        /// equals the enum name of the key's AreaStateType, then appends Output and ReportingGroup
        /// children from the two id lists. For example, lists ["5"] and ["1","2"] give the matched
        /// event one Output Id="5" and two ReportingGroup entries. Every event element must carry
        /// both attributes for this lookup. Absent sections are skipped via the null-conditional
        /// calls, and the matched event is returned.
        /// </summary>
        public XElement SerializeEvent(KeyValuePair<Tuple<string, AreaStateType>, Tuple<List<string>, List<string>>> eventAssignedArrays)
        {
            var eventsNode = template.GetSystemEventsNode().Elements().FirstOrDefault(element =>
              element.Attribute("EventType").Value == eventAssignedArrays.Key.Item1 &&
                element.Attribute("AreaState").Value == eventAssignedArrays.Key.Item2.ToString());

            var outputsNode = eventsNode.Element("AssignedOutputs");
            outputsNode?.Add(eventAssignedArrays.Value.Item1.Select(id => new XElement("Output", new XAttribute("Id", id))));

            var groupsNode = eventsNode.Element("AssignedReportingGroups");
            groupsNode?.Add(eventAssignedArrays.Value.Item2.Select(id => new XElement("ReportingGroup", new XAttribute("Id", id))));

            return eventsNode;
        }

        /// <summary>
        /// Rewrites siren flags on events already in the template instead of adding elements; an
        /// attribute the template does not define is left out rather than created. The first pass
        /// covers ALARM_PANIC events in every area state, and the second covers the listed event
        /// types only in the ARM_AWAY state.
        /// </summary>
        public XElement SerializeEvents(IAlarmSystemSubDeviceModel subDevice)
        {
            var eventsNode = template.GetSystemEventsNode();

            foreach (var child in eventsNode.Elements().Where(child =>
                {
                    var attribute = child.Attribute("EventType");
                    return attribute != null && attribute.Value == "ALARM_PANIC";
                }).ToList())
            {
                var outdoorSireneAttribute = child.Attribute("UseOutdoorSiren");
                if (outdoorSireneAttribute != null)
                {
                    // XmlConvert writes the lowercase XML forms true and false.
                    outdoorSireneAttribute.Value = XmlConvert.ToString(subDevice.PanicAlarmByOutdoorSirenActive);
                }

                var indoorSireneAttribute = child.Attribute("UseIndoorSiren");
                if (indoorSireneAttribute != null)
                {
                    indoorSireneAttribute.Value = XmlConvert.ToString(subDevice.PanicAlarmByIndoorSirenActive);
                }
            }

            // Event types whose indoor-siren use in the away-armed state follows
            // AlertingInDoorSireneIsAwayArmed; other ARM_AWAY events keep the template's value.
            var eventTypesAlertingInDoorSireneIsAwayArmed = new[] { "ALARM_BURGLAR", "ALARM_SABOTAGE", "ALARM_SABOTAGE_CONTROL_UNIT", "ALARM_SABOTAGE_CODE_ENTRY", "JAMMING" };

            foreach (var child in eventsNode.Elements().Where(child =>
                {
                    var attribute = child.Attribute("AreaState");
                    return attribute != null && attribute.Value == "ARM_AWAY";
                })
                .Where(child =>
                {
                    var attribute = child.Attribute("EventType");
                    return attribute != null && eventTypesAlertingInDoorSireneIsAwayArmed.Contains(attribute.Value);
                }))
            {
                var indoorSireneAttribute = child.Attribute("UseIndoorSiren");
                if (indoorSireneAttribute != null)
                {
                    indoorSireneAttribute.Value = XmlConvert.ToString(subDevice.AlertingInDoorSireneIsAwayArmed);
                }
            }

            return eventsNode;
        }
        
        /// <summary>
        /// Appends one ReportingGroup element plus a REPORTING_GROUP translation with the same Id,
        /// and returns the new group element rather than the template. Optional attributes are
        /// written only when they carry a value, so the attribute set varies with the input.
        /// </summary>
        public XElement SerializeReportingGroup(As2ConfigReportingGroup reportingGroup)
        {
            var groups = template.GetReportingGroupsNode();
            var standardGroup = new XElement("ReportingGroup");
            standardGroup.Add(new XAttribute("Id", XmlConvert.ToString(reportingGroup.Id)));
            standardGroup.Add(new XAttribute("Name", reportingGroup.Name.Truncate(Properties.Settings.Default.MaxMcuSupportedStringLength)));
            standardGroup.Add(new XAttribute("ReportingGroupType", reportingGroup.ReportingGroupType.ToString()));

            // A period of zero means no FunctionalMonitoringPeriod attribute at all.
            if (reportingGroup.FunctionalMonitoringPeriod != 0)
            {
                standardGroup.Add(new XAttribute("FunctionalMonitoringPeriod", XmlConvert.ToString(reportingGroup.FunctionalMonitoringPeriod)));
            }

            // The time is written only when it is set (not DateTime.MinValue) and the period
            // exceeds 18000. For example, period 86400 with a time set writes both attributes,
            // while period 3600 writes only the period.
            if (reportingGroup.FunctionalMonitoringTime != DateTime.MinValue && reportingGroup.FunctionalMonitoringPeriod > 18000)
            {
                standardGroup.Add(new XAttribute("FunctionalMonitoringTime", DateTimeToUTC(reportingGroup.FunctionalMonitoringTime)));
            }

            // A null or empty account number or encryption key is omitted rather than written as
            // an empty attribute.
            if (!string.IsNullOrEmpty(reportingGroup.CMSAccountNumber))
            {
                standardGroup.Add(new XAttribute("CMSAccountNumber", reportingGroup.CMSAccountNumber));
            }
            if (!string.IsNullOrEmpty(reportingGroup.CmsEncriptionKey))
            {
                standardGroup.Add((new XAttribute("CMSEncriptionKey", reportingGroup.CmsEncriptionKey)));
            }

            standardGroup.Add(new XAttribute("IsAcknowledgeRequired", XmlConvert.ToString(reportingGroup.IsAcknowledgeRequired)));
            // Target1 is always written; Target2 is written only when not null, so an empty string
            // still produces an empty Target2 attribute.
            standardGroup.Add(new XAttribute("Target1", reportingGroup.Target1));
            if (reportingGroup.Target2 != null)
            {
                standardGroup.Add(new XAttribute("Target2", reportingGroup.Target2));
            }
            groups.Add(standardGroup);

            template.GetTranslationsNode().Add(SerializeTranslation(reportingGroup.Name, reportingGroup.Id.ToString(), "REPORTING_GROUP"));
            return standardGroup;
        }

        /// <summary>
        /// Writes one TechnicalContact component and one COMPONENT translation for each event key
        /// that is both in the fixed mapping below and in selectedEventsForExternalDetectors;
        /// selected names outside the mapping are ignored. The channel property values become the
        /// contact Ids and therefore also the translation RefIds.
        /// </summary>
        public void SerializeExternalDetectors(IExternalDetectorChannelModel channel, IList<string> selectedEventsForExternalDetectors)
        {
            var components = template.GetComponentsNode();
            var translations = template.GetTranslationsNode();

            // Maps each event key to the channel property holding its id; the keys are distinct
            // constants, so the Add calls cannot collide.
            var eventTypeKeyDictionary = new Dictionary<string, string>();
            eventTypeKeyDictionary.Add("ALARM_BURGLAR", channel.BurglarAlarm);
            eventTypeKeyDictionary.Add("ALARM_BURGLAR_AWAY", channel.BurglarAlarmAwayArmed);
            eventTypeKeyDictionary.Add("ALARM_PANIC", channel.PanicAlarm);
            eventTypeKeyDictionary.Add("ALARM_FIRE", channel.FireAlarm);
            eventTypeKeyDictionary.Add("ALARM_SABOTAGE", channel.SabotageAlarm);
            eventTypeKeyDictionary.Add("ALARM_TECHNICAL", channel.TechnicalAlarm);
            eventTypeKeyDictionary.Add("ALARM_TECHNICAL_URGENT", channel.TechnicalUrgentAlarm);
            eventTypeKeyDictionary.Add("ALARM_MEDICAL", channel.MedicalAlarm);
            eventTypeKeyDictionary.Add("ALARM_VITAL", channel.VitalityConfirmation);

            foreach (KeyValuePair<string, string> eventAssignment in eventTypeKeyDictionary)
            {
                if (selectedEventsForExternalDetectors.Contains(eventAssignment.Key))
                {
                    // ALARM_BURGLAR_AWAY is written as a plain ALARM_BURGLAR contact that is
                    // excluded from stay-armed mode; every other key keeps its own name and is
                    // used for stay-armed mode.
                    var eventType = eventAssignment.Key != "ALARM_BURGLAR_AWAY" ? eventAssignment.Key : "ALARM_BURGLAR";
                    var technicalContactActivateForStayArmed = eventAssignment.Key != "ALARM_BURGLAR_AWAY";
                    // Example: entity name "External Detector 2" and key ALARM_TECHNICAL_URGENT
                    // give "2_TECHNICAL-URGENT". Spaces become hyphens and the prefix is removed,
                    // while the key loses ALARM_ and its remaining underscores turn into hyphens.
                    var technicalContactName = (channel.EntityName.Replace(" ", "-").Replace("External-Detector-", string.Empty) + "_" + eventAssignment.Key.Replace("ALARM_", string.Empty).Replace("_", "-"));

                    // Every contact is written with LED false, internal enabled, external disabled
                    // and normally closed, whatever the event type.
                    var technicalContact = new XElement("TechnicalContact",
                        // Hier verwenden wir die interne Id des Kanals. Die neue Nummerierung würde für den MCU zu verwirrungen führen!
                        new XAttribute("Id", eventAssignment.Value),
                        new XAttribute("Name", technicalContactName),
                        new XAttribute("LED", XmlConvert.ToString(false)),
                        new XAttribute("AssignedAlarmEvent", eventType),
                        new XAttribute("UseForStayArmedMode", XmlConvert.ToString(technicalContactActivateForStayArmed)),
                        new XAttribute("EnableInternal", "true"),
                        new XAttribute("EnableExternal", "false"),
                        new XAttribute("IsNormalyClosed", "true"));

                    components.Add(technicalContact);
                    // Da wir nicht die neue Nummerierung sondern die alte verwenden müssen wir die alte extrahieren.
                    // Das ist nicht schön, aber der AS2 erwartet hier die Bereichsnummer.
                    int oldKeyNumber = int.Parse(channel.EntityName.Substring(channel.EntityName.Length - 1, 1));

                    // The area number is the last character of the entity name parsed as an
                    // integer, so the name must end in a single digit; "External Detector 2"
                    // yields 2, which ends up in both language texts.
                    translations.Add(SerializeExternalDetectorTranslation(oldKeyNumber, eventAssignment.Value));
                }
            }
        }

        /// <summary>
        /// Appends one TimeSlot whose Days child lists each day flagged true in weekDaysAccess,
        /// plus a TIME_SLOT translation with the same Id. Index i becomes the name of the WeekdaysE
        /// member with value i, so the array order must follow that enum. With no flag set, Days
        /// stays empty.
        /// </summary>
        public void SerializeTimeSlot(
            int timeSlotId,
            string timeSlotName,
            bool[] weekDaysAccess,
            TimeSpan? accessTimeFrom,
            TimeSpan? accessTimeTo,
            bool secondTimePeriodActive,
            TimeSpan? accessTimeFrom2,
            TimeSpan? accessTimeTo2)
        {
            var timesSlotsNode = template.GetTimeSlotsNode();
            var timeSlot = new XElement("TimeSlot", new XAttribute("Id", timeSlotId), new XAttribute("Name", timeSlotName.Truncate(Properties.Settings.Default.MaxMcuSupportedStringLength)));
            var days = new XElement("Days");

            for (int i = 0; i < weekDaysAccess.Count(); i++)
            {
                if (weekDaysAccess[i])
                {
                    var dayElement = new XElement("Day");
                    string weekdayToken = Enum.GetName(typeof(WeekdaysE), i);

                    // A null TimeSpan? formats as an empty string, so a missing time yields an
                    // empty attribute rather than an error; a set value uses the default TimeSpan
                    // format, such as 08:30:00.
                    dayElement.Add(new XAttribute("Day", weekdayToken),
                    new XAttribute("TimeFrom_1", accessTimeFrom.ToString()),
                    new XAttribute("TimeTo_1", accessTimeTo.ToString()));

                    // The second period is added to every selected day only when
                    // secondTimePeriodActive is set; otherwise accessTimeFrom2 and accessTimeTo2
                    // are ignored.
                    if (secondTimePeriodActive)
                    {
                        dayElement.Add(new XAttribute("TimeFrom_2", accessTimeFrom2.ToString()),
                            new XAttribute("TimeTo_2", accessTimeTo2.ToString()));
                    }

                    days.Add(dayElement);
                }
            }

            timeSlot.Add(days);
            timesSlotsNode.Add(timeSlot);
            template.GetTranslationsNode().Add(SerializeTranslation(timeSlotName, timeSlotId.ToString(), "TIME_SLOT"));
        }

        /// <summary>
        /// Numbers the components present at call time as 1, 2, 3 and so on in document order,
        /// adding an Index attribute to each. Run it once, after all components are serialized:
        /// components added later get no Index, and a second call would add an Index attribute that
        /// already exists, which XElement rejects with an exception.
        /// </summary>
        public void SerializeUniqueComponentIndex()
        {
            var components = template.GetComponentsNode().Elements().ToList();

            int index = 1;
            foreach (var component in components)
            {
                component.Add(new XAttribute("Index", XmlConvert.ToString(index)));
                index++;
            }
        }

        /// <summary>
        /// Adds keypad component ids to the AssignedComponents list of security areas already
        /// serialized, locating each zone by the Id from GetIdFromSecurityArea. First throws when
        /// no matching area or container exists, so SerializeSecurityArea must have run for every
        /// zone in the dictionary.
        /// </summary>
        public void SerializeKeypadComponentIdsToSecurityArea(Dictionary<IZoneModel, IList<string>> securityAreaToKeypadComponentIds)
        {
            foreach (var securityAreaToKeypadComponentId in securityAreaToKeypadComponentIds)
            {
                var targetSecurityArea = template.GetSecurityAreasNode().Elements().First(sa => sa.Attribute("Id").Value == GetIdFromSecurityArea(securityAreaToKeypadComponentId.Key));

                var units = targetSecurityArea.Elements().First(p => p.Name == "AssignedComponents");
                foreach (var keypadComponentId in securityAreaToKeypadComponentId.Value)
                {
                    units.Add(new XElement("Component", new XAttribute("Id", keypadComponentId)));
                }
            }
        }

        /// <summary>
        /// Truncates both strings to the keypad limits and puts the company name and a newline
        /// before the number only when the truncated name is non-empty. For example, "ABC" and
        /// "0123" give "ABC\n0123", while an empty name gives just "0123".
        /// </summary>
        private string GenerateServiceInfo(string companyName, string telephoneNumber)
        {
            string truncatedCompanyName = companyName.Truncate(Properties.Settings.Default.MaxKeypadSupportedStringLength);
            string truncatedTelephoneNumber = telephoneNumber.Truncate(Properties.Settings.Default.MaxKeyPadSupportedTelefoneNumberStringLength);

            return (!string.IsNullOrEmpty(truncatedCompanyName) ? truncatedCompanyName + "\n" : string.Empty) + truncatedTelephoneNumber;
        }

        /// <summary>
        /// Builds the User element with its Id and truncated Name, then sets UserType from the
        /// group role: Administrator, Installer and SecurityGuard map to their own tokens, and
        /// every other role maps to USER.
        /// </summary>
        private XElement SerializeSingleUser(IUserModel user, IUserGroupModel group, int id, int timeSlotId)
        {
            var xElement = new XElement("User", new XAttribute("Id", id), new XAttribute("Name", user.EntityName.Truncate(Properties.Settings.Default.MaxMcuSupportedStringLength)));

            switch (group.Role)
            {
                case UserRole.Administrator:
                    SerializeUserByGroup(user, xElement, "SUPERUSER");
                    break;
                case UserRole.Installer:
                    SerializeUserByGroup(user, xElement, "INSTALLER");
                    break;
                case UserRole.SecurityGuard:
                    SerializeUserByGroup(user, xElement, "SECURITY");
                    break;
                default:
                    SerializeUserByGroup(user, xElement, "USER");
                    break;
            }

            // -1 is the caller's marker for no assigned time slot, so no AssignedTimeSlot
            // attribute is written.
            if (timeSlotId != -1)
            {
                xElement.Add(new XAttribute("AssignedTimeSlot", timeSlotId));
            }

            return xElement;
        }

        /// <summary>
        /// UserCode is written only for users whose Type is BuiltInUserTypes.User; other user types
        /// get a UserType but no code.
        /// </summary>
        private void SerializeUserByGroup(IUserModel user, XElement userXml, string userType)
        {
            userXml.Add(new XAttribute("UserType", userType));
            if (user.Type == Core.Contracts.User.Service.BuiltInUserTypes.User)
            {
                userXml.Add(new XAttribute("UserCode", user.AlarmPinCode));
            }
        }

        /// <summary>
        /// Always returns a VitalAlarmTimeSlots element, which carries time attributes only when
        /// VitalAlarmActivated is set. The slot count works as a threshold: 1 writes slot 1, 2
        /// writes slots 1 and 2, and exactly 3 writes all three. A count of 0 or less writes none,
        /// and a count above 3 writes only the first two.
        /// </summary>
        private XElement SerializeVitalAlarmSettings(IAlarmSystemSubDeviceModel subDevice)
        {
            var vitalAlarmTimeSlots = new XElement("VitalAlarmTimeSlots");

            if (subDevice.VitalAlarmActivated)
            {
                if (subDevice.NumberOfVitalEntriesTimeSlots >= 1)
                {
                    vitalAlarmTimeSlots.Add(new XAttribute("TimeFrom_1", subDevice.FirstVitalStartTime.ToString()));
                    vitalAlarmTimeSlots.Add(new XAttribute("TimeTo_1", subDevice.FirstVitalEndTime.ToString()));
                }

                if (subDevice.NumberOfVitalEntriesTimeSlots >= 2)
                {
                    vitalAlarmTimeSlots.Add(new XAttribute("TimeFrom_2", subDevice.SecondVitalStartTime.ToString()));
                    vitalAlarmTimeSlots.Add(new XAttribute("TimeTo_2", subDevice.SecondVitalEndTime.ToString()));
                }

                if (subDevice.NumberOfVitalEntriesTimeSlots == 3)
                {
                    vitalAlarmTimeSlots.Add(new XAttribute("TimeFrom_3", subDevice.ThirdVitalStartTime.ToString()));
                    vitalAlarmTimeSlots.Add(new XAttribute("TimeTo_3", subDevice.ThirdVitalEndTime.ToString()));
                }
            }

            return vitalAlarmTimeSlots;
        }

        /// <summary>
        /// Builds GSMSettings from collected attributes. Voice, SMS and data are each true only
        /// when GSM is activated and the matching configuration flag is set. The manual network
        /// attributes are written only when data is enabled and AutomaticConfiguration is off.
        /// </summary>
        private XElement SerializeGSMSettings(bool activateGsm, IGsmConfiguration gsmConfig)
        {
            XElement gsmSettings = new XElement("GSMSettings");

            // prevent automatical GSM activation
            var xmlGsmAttributes = new List<XAttribute>();
            var isVoiceEnabled = (activateGsm && gsmConfig.VoiceEnable);
            var isSmsEnabled = (activateGsm && gsmConfig.SMSEnable);
            var isDataEnabled = (activateGsm && gsmConfig.DataEnable);

            HandleXMLAttribute("IsVoiceEnabled", XmlConvert.ToString(isVoiceEnabled), xmlGsmAttributes);
            HandleXMLAttribute("IsSMSEnabled", XmlConvert.ToString(isSmsEnabled), xmlGsmAttributes);
            HandleXMLAttribute("SIM_PIN", gsmConfig.GsmSimPin, xmlGsmAttributes);
            HandleXMLAttribute("DataEnable", XmlConvert.ToString(isDataEnabled), xmlGsmAttributes);

            if (isDataEnabled && !gsmConfig.AutomaticConfiguration)
            {
                HandleXMLAttribute("APN", gsmConfig.APN, xmlGsmAttributes);
                HandleXMLAttribute("Proxy", gsmConfig.ProxyIp, xmlGsmAttributes);
                HandleXMLAttribute("Port", gsmConfig.ProxyPort, xmlGsmAttributes);
                HandleXMLAttribute("Username", gsmConfig.UserName, xmlGsmAttributes);
                HandleXMLAttribute("Password", gsmConfig.Password, xmlGsmAttributes);
                HandleXMLAttribute("Server", gsmConfig.ServerIp, xmlGsmAttributes);
                HandleXMLAttribute("MCC", gsmConfig.MCC, xmlGsmAttributes);
                HandleXMLAttribute("MNC", gsmConfig.MNC, xmlGsmAttributes);
                HandleXMLAttribute("APNProtocol", gsmConfig.CurrentApnProtocol, xmlGsmAttributes);
                HandleXMLAttribute("IPAdressAndPort", gsmConfig.GsmModuleIp + ":" + gsmConfig.GsmModulePort, xmlGsmAttributes);
            }

            // nec. or we write empty attribute tags
            foreach (var attr in xmlGsmAttributes)
            {
                gsmSettings.Add(attr);
            }

            return gsmSettings;
        }

        /// <summary>
        /// Always writes IsEnabled and the constant CountryCode 66; ExternalCallPrefix is written
        /// only when it is non-empty.
        /// </summary>
        private XElement SerializePSTNSettings(IAlarmSystemSubDeviceModel subDevice)
        {
            var pstnSettings = new XElement(new XElement("PSTNSettings"));
            pstnSettings.Add(new XAttribute("IsEnabled", subDevice.ActivatePstn),
                new XAttribute("CountryCode", XmlConvert.ToString(66)));
            if (!string.IsNullOrEmpty(subDevice.ExternalCallPrefix))
            {
                pstnSettings.Add(new XAttribute("ExternalCallPrefix", subDevice.ExternalCallPrefix));
            }

            return pstnSettings;
        }

        /// <summary>
        /// Carries only the IsEnabled flag, taken from ActivateEth.
        /// </summary>
        private XElement SerializeETHSettings(IAlarmSystemSubDeviceModel subDevice)
        {
            var pstnSettings = new XElement(new XElement("ETHSettings"));
            pstnSettings.Add(new XAttribute("IsEnabled", subDevice.ActivateEth));
            return pstnSettings;
        }

        /// <summary>
        /// Formats with the fixed pattern yyyy-MM-ddTHH:mm:ss, which has no zone designator; the
        /// time is written as held, without converting it.
        /// </summary>
        private string DateTimeToUTC(DateTime dateTime)
        {
            return XmlConvert.ToString(dateTime, "yyyy-MM-ddTHH:mm:ss");
        }

        /// <summary>
        /// Adds the attribute only when the value's text is not empty by the IsEmpty extension;
        /// because callers collect into a list, a skipped value leaves no attribute at all.
        /// </summary>
        private void HandleXMLAttribute(string attributeName, object value, List<XAttribute> attributeList)
        {
            if (!value.ToString().IsEmpty())
            {
                attributeList.Add(new XAttribute(attributeName, value));
            }
        }

        /// <summary>
        /// Maps the area's UiType to the fixed ids 1 to 4, used both as the SecurityArea Id and as
        /// the translation RefId; any other UiType throws, which aborts the calling method.
        /// </summary>
        private string GetIdFromSecurityArea(IZoneModel securityArea)
        {
            switch (securityArea.UiType)
            {
                case Universal.Types.UiTypeEnum.MainSecurityArea: return "1";
                case Universal.Types.UiTypeEnum.SecurityArea2: return "2";
                case Universal.Types.UiTypeEnum.SecurityArea3: return "3";
                case Universal.Types.UiTypeEnum.SecurityArea4: return "4";
                default: throw new Exception("Unknown security area uitype");
            }
        }
    }
}
