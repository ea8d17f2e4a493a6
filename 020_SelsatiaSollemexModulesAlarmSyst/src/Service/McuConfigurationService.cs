/*
 * Builds the AS2 MCU configuration XML for one alarm system device and checks it against the AS2
 * schema before returning it. Serialize starts from an XML template and passes its root to a
 * parser. It then walks the device with four visitors: one writes the device structure, and the
 * others collect generated component ids, security-area membership and system-event outputs. Those
 * results are combined with the remote alarm rules, users and zones into reporting groups, events,
 * security areas, external detector and keypad entries, all written through the same parser.
 * Reporting group ids come from rule priorities plus an offset, and the same offsets are used when
 * groups are built and when events point to them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.User.Model;
using Selsatia.Sollemex.Core.Contracts.User.Service;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;
using Selsatia.Sollemex.Modules.AlarmSystem.Enumerations;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Channels;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Parser.As2Config;
using Selsatia.Sollemex.Modules.AlarmSystem.Model.Channels;
using Selsatia.Sollemex.Modules.AlarmSystem.Model.Rules;
using Selsatia.Sollemex.Modules.AlarmSystem.Parser.As2Config;
using Selsatia.Sollemex.Modules.AlarmSystem.Visitor;
using Selsatia.Sollemex.NotTranslatedResources;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;
using log4net;

using Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.XML;
namespace Selsatia.Sollemex.Modules.AlarmSystem.Service
{
    /// <summary>
    /// Serializes an alarm system device into an AS2 xml configuration
    /// for the AS2 MCU.
    /// </summary>
    public class McuConfigurationService : IMcuConfigurationService
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(McuConfigurationService));

        private readonly IDevicesCollectionProvider allDevicesCollectionProvider;

        /// <summary>
        /// Called once per Serialize call with the template root, so every later step writes into
        /// the same parser and, through it, into the same XDocument.
        /// </summary>
        private readonly Func<XElement, IAs2ConfigParser> as2ConfigParserCreator;

        private readonly Func<IAs2ConfigParser, As2ConfigSerializationVisitor> as2ConfigSerializationVisitorCreator;

        /// <summary>
        /// Invoked once per Serialize call. The Result of the visitor it returns maps each service
        /// object to its generated component id string, and most id lookups below read that map.
        /// </summary>
        private readonly Func<ComponentIdGenerationVisitor> componentIdGenerationVisitorCreator;

        private readonly IAlarmComponentService alarmComponentService;

        private readonly Func<IPhysicalDeviceModel, PhysicalDeviceAcceptable> deviceModelAcceptableCreator;

        private readonly IRemoteAlarmRuleService remoteAlarmRuleService;

        private readonly IRepositoryFactory repositoryFactory;

        /// <summary>
        /// Invoked once per Serialize call. The Result of its visitor maps each security area to
        /// the service objects assigned to it.
        /// </summary>
        private readonly Func<SecurityAreaAssociationVisitor> securityAreaAssociationVisitorCreator;

        /// <summary>
        /// Invoked once per Serialize call. The Result of its visitor maps an (event name, area
        /// state) pair to the channels that act as outputs for that event.
        /// </summary>
        private readonly Func<SystemEventAssignedOutputVisitor> systemEventAssignedOutputVisitorCreator;

        private readonly IUserService userService;

        private readonly IZoneService zoneService;
        private readonly IChannelService channelService;

        /// <summary>
        /// Maps the unique name of each external-detector alarm event to the name of the matching
        /// property on IExternalDetectorChannelModel. GetAssignedComponents reads that property by
        /// reflection to get the id it writes, so a selected event name missing from these nine
        /// entries throws KeyNotFoundException there.
        /// </summary>
        private readonly Dictionary<string, string> externalTriggerEventsMapping =
            new Dictionary<string, string>
            {
                {
                    AlarmEventForExternalDetectorsFactory.GetUniqueName(AlarmEventForExternalDetectors.BurglarAlarmArmedOrArmedToStay),
                    PropertyNameResolver.GetPropertyName<IExternalDetectorChannelModel>(channel => channel.BurglarAlarm)
                },
                {
                    AlarmEventForExternalDetectorsFactory.GetUniqueName(
                        AlarmEventForExternalDetectors.BurglarAlarmArmedAway),
                    PropertyNameResolver.GetPropertyName<IExternalDetectorChannelModel>(channel => channel.BurglarAlarmAwayArmed)
                },
                {
                    AlarmEventForExternalDetectorsFactory.GetUniqueName(AlarmEventForExternalDetectors.FireAlarm),
                    PropertyNameResolver.GetPropertyName<IExternalDetectorChannelModel>(channel => channel.FireAlarm)
                },
                {
                    AlarmEventForExternalDetectorsFactory.GetUniqueName(
                        AlarmEventForExternalDetectors.VitalityConfirmation),
                    PropertyNameResolver.GetPropertyName<IExternalDetectorChannelModel>(channel => channel.VitalityConfirmation)
                },
                {
                    AlarmEventForExternalDetectorsFactory.GetUniqueName(AlarmEventForExternalDetectors.MedicalAlarm),
                    PropertyNameResolver.GetPropertyName<IExternalDetectorChannelModel>(channel => channel.MedicalAlarm)
                },
                {
                    AlarmEventForExternalDetectorsFactory.GetUniqueName(AlarmEventForExternalDetectors.PanicAlarm),
                    PropertyNameResolver.GetPropertyName<IExternalDetectorChannelModel>(channel => channel.PanicAlarm)
                },
                {
                    AlarmEventForExternalDetectorsFactory.GetUniqueName(AlarmEventForExternalDetectors.SabotageAlarm),
                    PropertyNameResolver.GetPropertyName<IExternalDetectorChannelModel>(channel => channel.SabotageAlarm)
                },
                {
                    AlarmEventForExternalDetectorsFactory.GetUniqueName(AlarmEventForExternalDetectors.TechnicalAlarm),
                    PropertyNameResolver.GetPropertyName<IExternalDetectorChannelModel>(channel => channel.TechnicalAlarm)
                },
                {
                    AlarmEventForExternalDetectorsFactory.GetUniqueName(
                        AlarmEventForExternalDetectors.TechnicalUrgentAlarm),
                    PropertyNameResolver.GetPropertyName<IExternalDetectorChannelModel>(channel => channel.TechnicalUrgentAlarm)
                }
            };

        /// <summary>
        /// Stores every dependency as given. No argument is checked here, so a missing dependency
        /// fails only when Serialize reaches the step that uses it.
        /// </summary>
        public McuConfigurationService(
            IRepositoryFactory repositoryFactory,
            IUserService userService,
            Func<XElement, IAs2ConfigParser> as2ConfigParserCreator,
            IZoneService zoneService,
            IDevicesCollectionProvider allDevicesCollectionProvider,
            IChannelService channelService,
            IAlarmComponentService alarmComponentService,
            Func<ComponentIdGenerationVisitor> componentIdGenerationVisitorCreator,
            Func<SecurityAreaAssociationVisitor> securityAreaAssociationVisitorCreator,
            Func<IPhysicalDeviceModel, PhysicalDeviceAcceptable> deviceModelAcceptableCreator,
            Func<IAs2ConfigParser, As2ConfigSerializationVisitor> as2ConfigSerializationVisitorCreator,
            Func<SystemEventAssignedOutputVisitor> systemEventAssignedOutputVisitorCreator,
            IRemoteAlarmRuleService remoteAlarmRuleService)
        {
            this.repositoryFactory = repositoryFactory;
            this.userService = userService;
            this.as2ConfigParserCreator = as2ConfigParserCreator;
            this.zoneService = zoneService;
            this.alarmComponentService = alarmComponentService;
            this.componentIdGenerationVisitorCreator = componentIdGenerationVisitorCreator;
            this.securityAreaAssociationVisitorCreator = securityAreaAssociationVisitorCreator;
            this.deviceModelAcceptableCreator = deviceModelAcceptableCreator;
            this.as2ConfigSerializationVisitorCreator = as2ConfigSerializationVisitorCreator;
            this.systemEventAssignedOutputVisitorCreator = systemEventAssignedOutputVisitorCreator;
            this.remoteAlarmRuleService = remoteAlarmRuleService;
            this.allDevicesCollectionProvider = allDevicesCollectionProvider;
            this.channelService = channelService;
        }

        /// <summary>
        /// Serializes an alarm system device into an AS2 xml configuration for the AS2 MCU.
        /// </summary>
        /// <param name="device">The physical alarm system device to be serialized</param>
        /// <returns>AS2 configuration xml</returns>
        public XDocument Serialize(IPhysicalDeviceModel device)
        {
            // Each call parses a fresh copy of the template, so nothing written in one call leaks
            // into the next.
            var as2ConfigXDocument = XDocument.Parse(SpecializedXmlTemplates.As2ConfigTemplate);

            var as2ConfigParser = this.as2ConfigParserCreator(as2ConfigXDocument.Root);
            // Users and their time slots are written before any device data. They depend only on
            // the user service, not on the device.
            this.SerializeUsers(as2ConfigParser);

            var physicalDeviceAccepableVisitor = this.deviceModelAcceptableCreator(device);
            var as2ConfigSerializationVisitor = this.as2ConfigSerializationVisitorCreator(as2ConfigParser);
            // The serialization visitor runs first and writes the device's structure through the
            // shared parser. The following visitors only collect results and do not write.
            physicalDeviceAccepableVisitor.Accept(as2ConfigSerializationVisitor);

            var componentIdGenerationVisitior = this.componentIdGenerationVisitorCreator();
            physicalDeviceAccepableVisitor.Accept(componentIdGenerationVisitior);

            var securityAreaAssociationVisitor = this.securityAreaAssociationVisitorCreator();
            physicalDeviceAccepableVisitor.Accept(securityAreaAssociationVisitor);

            var systemEventAssignedOutputVisitor = this.systemEventAssignedOutputVisitorCreator();
            // All four visitors must have run before this point, because the steps below read
            // their Result properties.
            physicalDeviceAccepableVisitor.Accept(systemEventAssignedOutputVisitor);

            //ReportingGroups
            var eventAssignedArrays = this.GetEventAssignedOutputs(
                systemEventAssignedOutputVisitor.Result,
                componentIdGenerationVisitior.Result);

            var reportingGroupsList = this.GetReportingGroups(device);

            // Mutates eventAssignedArrays in place, adding reporting group ids to existing keys
            // and creating keys for events that have reporting groups but no outputs.
            this.AddEventAssignedReportingGroups(eventAssignedArrays, device);

            // Reporting groups are written before the events that refer to them by id.
            reportingGroupsList.Foreach(rg => as2ConfigParser.SerializeReportingGroup(rg));

            //Events
            foreach (var eventItem in eventAssignedArrays)
            {
                as2ConfigParser.SerializeEvent(eventItem);
            }

            //SecurityAreas
            IEnumerable<KeyValuePair<ISecurityAreaModel, IList<IServiceObject>>> securityAreaAssignedComponents = securityAreaAssociationVisitor.Result.Select(kvp => new KeyValuePair<ISecurityAreaModel,IList<IServiceObject>>(kvp.Key, kvp.Value.ToList().Intersect(componentIdGenerationVisitior.Result.Keys).ToList()));
            // Areas with no associated user are absent from this dictionary. GetIds turns that
            // absence into an empty list.
            IDictionary<IZoneModel, IList<string>> secArea2UserIdDictionary = this.GetSecurityAreasAssignedUsers();

            // Writes one security area per entry. The four IsAlarmCodeEnabledFor calls each open
            // their own repository to check whether the vital, fire, panic or medical alarm is
            // activated for that area.
            securityAreaAssignedComponents.ForEach(kvp =>
                as2ConfigParser.SerializeSecurityArea(kvp.Key, this.GetIds(secArea2UserIdDictionary, kvp.Key),
                    this.GetAssignedComponents(device, kvp, componentIdGenerationVisitior.Result),
                    this.IsAlarmCodeEnabledFor(kvp.Key, QualifiedName.VitalAlarmSecurityAreas),
                    this.IsAlarmCodeEnabledFor(kvp.Key, QualifiedName.FireAlarmSecurityAreas),
                    this.IsAlarmCodeEnabledFor(kvp.Key, QualifiedName.PanicAlarmSecurityAreas),
                    this.IsAlarmCodeEnabledFor(kvp.Key, QualifiedName.MedicalAlarmSecurityAreas),
                    this.GetChimeComponents(kvp.Value, componentIdGenerationVisitior.Result),
                    this.GetEntranceProcessDeviceComponents(kvp.Value, componentIdGenerationVisitior.Result),
                    this.GetTwoTriggerComponents(kvp.Value, componentIdGenerationVisitior.Result)));

            this.SerializeExternalDetectors(device, as2ConfigParser);

            // Collects the door, opened and tamper ids of keypads in block-lock mode, per security
            // area, and writes them after the security areas themselves exist in the XML.
            var keypadIdDictionary = this.GetDoorModuleEnabledKeypdadsComponentIds(device);

            as2ConfigParser.SerializeKeypadComponentIdsToSecurityArea(keypadIdDictionary);

            as2ConfigParser.SerializeUniqueComponentIndex();

            // Validation runs last, on the complete document. Any failure leaves the caller with
            // an exception instead of a partial document.
            ValidateXml(as2ConfigXDocument);

            return as2ConfigXDocument;
        }

        /// <summary>
        /// Validates the xml against the xml schema definition which is defined for the specific device version.
        /// </summary>
        /// <param name="xmlDocument">The xml document to validated</param>
        private static void ValidateXml(XNode xmlDocument)
        {
            // The schema text comes from the as2config resource, so a document is checked against
            // whatever schema that resource holds.
            var xmlSchemaValidatorNet4 = new XmlSchemaValidatorNet4(NotTranslatedResource.as2config);

            using (var xmlReader = xmlDocument.CreateReader())
            {
                try
                {
                    xmlSchemaValidatorNet4.Validate(xmlReader);
                }
                catch (Exception e)
                {
                    // Any error from the validator, schema or content alike, is wrapped so callers
                    // only need to catch McuConfigurationServiceException and can find the detail
                    // in InnerException.
                    throw new McuConfigurationServiceException("Failure during validation of AS 2 MCU xml", e);
                }
            }
        }

        private Dictionary<IZoneModel, IList<string>> GetDoorModuleEnabledKeypdadsComponentIds(IPhysicalDeviceModel physicalDevice)
        {
            var dictionary = new Dictionary<IZoneModel, IList<string>>();
            // Only KeypadWirelessComponentModel instances of the single alarm sub device are
            // examined, and only the first channel of each is used. A keypad whose first channel
            // is not a KeypadWirelessChannelModel is skipped.
            foreach (var keypadWirelessComponent in this.alarmComponentService.GetComponents(this.GetSubDevice(physicalDevice), null).OfType<KeypadWirelessComponentModel>().ToList())
            {
                var keypadWirelessChannelModel = this.channelService.GetChannels(keypadWirelessComponent).FirstOrDefault() as KeypadWirelessChannelModel;
                if (keypadWirelessChannelModel != null && keypadWirelessChannelModel.DoorModuleMode == DoorModuleModeType.BlockLock)
                {
                    // Only the first associated zone of subtype SecurityArea is used. If none exists
                    // the key is null and Dictionary throws ArgumentNullException.
                    ISecurityAreaModel securityAreaModel = this.zoneService.GetAssociatedZonesByItsLocation<ISecurityAreaModel>(keypadWirelessComponent).FirstOrDefault(zone => zone.SubType == TypedElementSubTypeEnum.SecurityArea);
                    // Several block-lock keypads in the same area append to one list. With two
                    // keypads, that area gets six ids in keypad order: locked, opened, tamper,
                    // then the same three for the second keypad.
                    if (dictionary.ContainsKey(securityAreaModel))
                    {
                        dictionary[securityAreaModel].Add(keypadWirelessChannelModel.DoorLocked);
                        dictionary[securityAreaModel].Add(keypadWirelessChannelModel.DoorOpened);
                        dictionary[securityAreaModel].Add(keypadWirelessChannelModel.KeySwitchTamper);
                    }
                    else
                    {
                        dictionary.Add(securityAreaModel, new List<string> { keypadWirelessChannelModel.DoorLocked, keypadWirelessChannelModel.DoorOpened, keypadWirelessChannelModel.KeySwitchTamper });
                    }
                }
            }

            return dictionary;
        }

        /// <summary>
        /// Returns the stored list itself when the area is present, otherwise a new empty list, so
        /// the caller always gets a sequence, never null.
        /// </summary>
        private IEnumerable<string> GetIds(IDictionary<IZoneModel, IList<string>> secArea2IdDictionary, IZoneModel secArea)
        {
            if (!secArea2IdDictionary.ContainsKey(secArea))
            {
                IList<string> emptyList = new List<string>();
                return emptyList;
            }

            IList<string> ids = secArea2IdDictionary[secArea];
            return ids;
        }

        /// <summary>
        /// Adds all configured remote system event array informations in the
        /// event to reporting group assignment array.
        /// </summary>
        /// <param name="eventAssignedArrays">
        /// The array containing all event and associated channel informations. The event to reporting group information will be added in this argument.
        /// </param>
        /// <param name="physicalDevice">The device to get the reporting informations for.</param>
        private void AddEventAssignedReportingGroups(IDictionary<Tuple<string, AreaStateType>, Tuple<List<string>, List<string>>> eventAssignedArrays, IPhysicalDeviceModel physicalDevice)
        {
            // Reporting group ids are rule priority plus an offset. With no CMS rule, custom rules
            // start at offset 2. When a CMS rule exists, its events use its bare priority,
            // matching the primary group built in GetReportingGroups with offset 0, and custom
            // rules shift to offset 1.
            int priorityOffset = 2;

            // Only the first CMS rule is used; any further CMS rules are ignored here.
            var remoteCMSRule = this.remoteAlarmRuleService.GetRules(this.GetSubDevice(physicalDevice)).OfType<IRemoteAlarmCmsRuleModel>().FirstOrDefault();
            if (remoteCMSRule != null)
            {
                this.FillReportingGroupIdsIntoList(eventAssignedArrays, remoteCMSRule, remoteCMSRule.Priority.ToString(CultureInfo.InvariantCulture));
                priorityOffset = 1;
            }

            // The filter compares by reference, so exactly the CMS rule picked above is left out.
            // GetRules is queried again and, because the query is lazy, once more for Any and once
            // for the loop.
            IEnumerable<RemoteAlarmCustomRuleModel> customRules = this.remoteAlarmRuleService.GetRules(this.GetSubDevice(physicalDevice)).Cast<RemoteAlarmCustomRuleModel>().Where(r => (object)r != remoteCMSRule);
            if (customRules.Any())
            {
                foreach (var rule in customRules)
                {
                    // The same priority plus offset as in GetReportingGroups. For example, with no
                    // CMS rule a custom rule of priority 1 gets id 3. With a CMS rule present it
                    // gets id 2.
                    int priority = rule.Priority + priorityOffset;
                    this.FillReportingGroupIdsIntoList(eventAssignedArrays, rule, priority.ToString(CultureInfo.InvariantCulture));
                }
            }
        }

        /// <summary>
        /// Adds a specific reporting group to a specific event and sepcific system state to the event to reporting group assignment dictionary.
        /// </summary>
        /// <param name="eventAssignedArrays">the event assigned dictionary to be updated.</param>
        /// <param name="eventName">the name of the event</param>
        /// <param name="priority">the id of the reporting group</param>
        /// <param name="areaState">the areastate</param>
        private void AddEventAssignendReportingGroup(
            IDictionary<Tuple<string, AreaStateType>, Tuple<List<string>, List<string>>> eventAssignedArrays,
            string eventName,
            string priority,
            AreaStateType areaState)
        {
            // Keys combine event name and area state, so one event armed away and the same event
            // disarmed are separate entries.
            var key = new Tuple<string, AreaStateType>(eventName, areaState);
            if (eventAssignedArrays.ContainsKey(key))
            {
                eventAssignedArrays[key].Item2.Add(priority);
            }
            else
            {
                // A new key gets an empty output list in Item1, because it was not produced by
                // GetEventAssignedOutputs. The event is then written with reporting groups only.
                var newTuple = new Tuple<List<string>, List<string>>(new List<string>(), new List<string> { priority });
                eventAssignedArrays.Add(key, newTuple);
            }
        }

        /// <summary>
        /// Fills the list of reporting groups in the event assigned array corresponding to the remote alarm rule.
        /// </summary>
        /// <param name="eventAssignedArrays">The target dictionary to be filled.</param>
        /// <param name="remoteAlarmRule">The alarm rule to be used.</param>
        /// <param name="priority">The priority to be used.</param>
        private void FillReportingGroupIdsIntoList(IDictionary<Tuple<string, AreaStateType>, Tuple<List<string>, List<string>>> eventAssignedArrays, IRemoteAlarmRuleModelBase remoteAlarmRule, string priority)
        {
            // Each of the three event lists is linked to the same reporting group id, each under
            // its own area state: arm away, arm stay or disarm.
            if (!remoteAlarmRule.ArmAwayEvents.IsEmpty())
            {
                foreach (string element in remoteAlarmRule.ArmAwayEvents)
                {
                    this.AddEventAssignendReportingGroup(eventAssignedArrays, element, priority, AreaStateType.ARM_AWAY);
                }
            }

            if (!remoteAlarmRule.ArmToStayEvents.IsEmpty())
            {
                foreach (string element in remoteAlarmRule.ArmToStayEvents)
                {
                    this.AddEventAssignendReportingGroup(eventAssignedArrays, element, priority, AreaStateType.ARM_STAY);
                }
            }

            if (!remoteAlarmRule.DisarmEvents.IsEmpty())
            {
                foreach (string element in remoteAlarmRule.DisarmEvents)
                {
                    this.AddEventAssignendReportingGroup(eventAssignedArrays, element, priority, AreaStateType.DISARM);
                }
            }
        }

        /// <summary>
        /// Checks the type of the target and sets the specific values for the inputparameter reporting group.
        /// </summary>
        /// <param name="rule">The parent remote alarm rule</param>
        /// <param name="target">The target to be checked and filled into the reporting group</param>
        /// <param name="priorityOffset">The priority offset of the reporting group</param>
        /// <returns>The filled reporting group</returns>
        private As2ConfigReportingGroup FillReportingGroupTargetInformation(
            IRemoteAlarmRuleModelBase rule, 
            RemoteAlarmRuleTargetModel target,
            int priorityOffset)
        {
            // The cast to RemoteAlarmCmsRuleModel means this method only accepts the CMS rule; any
            // other rule type throws InvalidCastException here. FunctionalMonitoringTime starts at
            // DateTime.MinValue and stays there unless a target branch sets it.
            var reportingGroup = new As2ConfigReportingGroup
                                     {
                                         Name = target.EntityName,
                                         Id = rule.Priority + priorityOffset,
                                         CMSAccountNumber = ((RemoteAlarmCmsRuleModel)rule).AccountNumber,
                                         FunctionalMonitoringTime = DateTime.MinValue
                                     };

            // Exact type comparison is used, so a subclass of a target model matches none of the
            // three branches. Its group then keeps default type, targets and monitoring values.
            if (target.GetType() == typeof(RemoteAlarmRuleTargetPstnModel))
            {
                var pstnRuleTarget = (RemoteAlarmRuleTargetPstnModel)target;
                reportingGroup.ReportingGroupType = this.GetReportingGroupTypeFromTarget(target);
                reportingGroup.Target1 = pstnRuleTarget.PhoneNumber;
                if (pstnRuleTarget.AlternativePhoneNumberActive)
                {
                    reportingGroup.Target2 = pstnRuleTarget.AlternativePhoneNumber;
                }

                // The PSTN interval is always converted to seconds, but a time of day is only set
                // for the 24-hour and 3-day intervals. Shorter intervals keep DateTime.MinValue.
                reportingGroup.FunctionalMonitoringPeriod = this.GetRoutineCallIntervalToInt(pstnRuleTarget.RoutineCallInterval);
                if (pstnRuleTarget.RoutineCallInterval == RoutineCallIntervalType.Every24Hours ||
                    pstnRuleTarget.RoutineCallInterval == RoutineCallIntervalType.Every3Days)
                {
                    reportingGroup.FunctionalMonitoringTime = DateTimeSpanConverter.ConvertToDateTime(pstnRuleTarget.RoutineCallTime);
                }

                reportingGroup.IsAcknowledgeRequired = false;
            }

            if (target.GetType() == typeof(RemoteAlarmRuleTargetGsmModel))
            {
                var gsmRuleTarget = (RemoteAlarmRuleTargetGsmModel)target;
                reportingGroup.ReportingGroupType = this.GetReportingGroupTypeFromTarget(target);
                reportingGroup.FunctionalMonitoringPeriod = this.GetRoutineCallIntervalToInt(gsmRuleTarget.RoutineCallInterval);
                reportingGroup.FunctionalMonitoringTime = DateTimeSpanConverter.ConvertToDateTime(gsmRuleTarget.RoutineCallTime);
                // Builds "address:port". For example, address "host" with port "5000" gives
                // "host:5000", and an empty or null port leaves just "host".
                reportingGroup.Target1 = gsmRuleTarget.IpAddress
                                         + (string.IsNullOrEmpty(gsmRuleTarget.Port) ? string.Empty : ":" + gsmRuleTarget.Port);

                reportingGroup.IsAcknowledgeRequired = false;
                if (gsmRuleTarget.CrypticalKeyActive)
                {
                    // The key is copied only when its active flag is set; otherwise
                    // CmsEncriptionKey keeps its default.
                    reportingGroup.CmsEncriptionKey = gsmRuleTarget.CrypticalKey;
                }

                if (gsmRuleTarget.AlternativeIpAddressActive)
                {
                    reportingGroup.Target2 = gsmRuleTarget.AlternativeIpAddress
                                             + (string.IsNullOrEmpty(gsmRuleTarget.AlternativePort)
                                                    ? string.Empty
                                                    : ":" + gsmRuleTarget.AlternativePort);
                }
            }

            if (target.GetType() == typeof(RemoteAlarmRuleTargetIpModel))
            {
                var ipRuleTarget = (RemoteAlarmRuleTargetIpModel)target;
                reportingGroup.ReportingGroupType = this.GetReportingGroupTypeFromTarget(target);
                // The IP branch follows the GSM branch field for field; only the reporting group
                // type it maps to differs.
                reportingGroup.FunctionalMonitoringPeriod = this.GetRoutineCallIntervalToInt(ipRuleTarget.RoutineCallInterval);
                reportingGroup.FunctionalMonitoringTime = DateTimeSpanConverter.ConvertToDateTime(ipRuleTarget.RoutineCallTime);
                reportingGroup.Target1 = ipRuleTarget.IpAddress
                                         + (string.IsNullOrEmpty(ipRuleTarget.Port) ? string.Empty : ":" + ipRuleTarget.Port);

                reportingGroup.IsAcknowledgeRequired = false;
                if (ipRuleTarget.CrypticalKeyActive)
                {
                    reportingGroup.CmsEncriptionKey = ipRuleTarget.CrypticalKey;
                }

                if (ipRuleTarget.AlternativeIpAddressActive)
                {
                    reportingGroup.Target2 = ipRuleTarget.AlternativeIpAddress
                                             + (string.IsNullOrEmpty(ipRuleTarget.AlternativePort)
                                                    ? string.Empty
                                                    : ":" + ipRuleTarget.AlternativePort);
                }
            }

            return reportingGroup;
        }

        /// <summary>
        /// Adds the generated ids of every object assigned to the area, then, for areas with
        /// external detectors, one id per selected external detector event. Objects without a
        /// generated id contribute nothing.
        /// </summary>
        private IEnumerable<string> GetAssignedComponents(
            IPhysicalDeviceModel physicalDevice,
            KeyValuePair<ISecurityAreaModel, IList<IServiceObject>> secArea2AssignedComponentsList,
            IEnumerable<KeyValuePair<IServiceObject, string>> componentIds)
        {
            var ids = new List<string>();

            foreach (var serviceObject in secArea2AssignedComponentsList.Value)
            {
                ids.AddRange(componentIds.Where(keyValuePair => keyValuePair.Key.Equals(serviceObject)).Select(keyValuePair => keyValuePair.Value));
            }

            var secArea = secArea2AssignedComponentsList.Key;

            if (secArea.ExternalDetectors)
            {
                // The external detector channel is the one whose logical name ends in the area
                // digit, e.g. SecurityArea3 maps to '3'. First throws when no such channel exists.
                IExternalDetectorChannelModel channel =
                    this.channelService.GetChannels(this.GetSubDevice(physicalDevice))
                        .OfType<IExternalDetectorChannelModel>()
                        .First(p => p.LogicalName.Last() == this.GetSecurityAreaNumberfromUITypeEnum(secArea2AssignedComponentsList.Key.UiType));
                foreach (var selectedEventsetc in secArea.SelectedEventsForExternalDetectors)
                {
                    // Throws KeyNotFoundException for an event name that has no entry in
                    // externalTriggerEventsMapping.
                    var propertyName = this.externalTriggerEventsMapping[selectedEventsetc];

                    // Reads the mapped property by name via reflection and writes its ToString
                    // form. A null property value throws NullReferenceException at the ToString
                    // call.
                    var value = channel.GetType().GetProperty(propertyName)
                        .GetValue(channel);
                    ids.Add(value.ToString());
                }
            }

            return ids;
        }

        private IUserGroupModel GetAssociatedGroup(IUserModel user)
        {
            // Takes the first group the user is associated with, in the order UserGroups returns
            // them. A user with no group gets null and is skipped by SerializeUsers.
            return this.userService.UserGroups.FirstOrDefault(group => this.userService.IsAssociated(user, group));
        }

        /// <summary>
        /// Runs two passes. The first adds the ids of chimed channels assigned directly to the
        /// area. The second looks inside assigned components, except exact
        /// IoModuleWirelessComponentModel, and adds the component's own id once per chimed channel.
        /// So a component with two chimed channels contributes its id twice.
        /// </summary>
        private IEnumerable<string> GetChimeComponents(IList<IServiceObject> secArea2AssignedComponentsList, IEnumerable<KeyValuePair<IServiceObject, string>> componentIds)
        {
            var chimeComponentIds = new List<string>();
            foreach (var channel in secArea2AssignedComponentsList.OfType<IChannelModel>().Where(channel => channel is IChimed))
            {
                // Input channels count only when their first selected event is ALARM_BURGLAR.
                // First throws InvalidOperationException if an input channel has no selected
                // events.
                if (channel is IInputChannelModel && ((IInputChannelModel)channel).SelectedEvents.First() != "ALARM_BURGLAR")
                {
                    continue;
                }

                if (((IChimed)channel).IsChimed)
                {
                    // The channel is matched by reference (==), while the component pass below
                    // uses Equals.
                    chimeComponentIds.AddRange(
                        componentIds.Where(componentId => componentId.Key == channel).Select(componentId => componentId.Value));
                }
            }

            foreach (var component in secArea2AssignedComponentsList.OfType<IAlarmComponentModel>())
            {
                if (component.GetType() == typeof(IoModuleWirelessComponentModel))
                {
                    continue;
                }

                foreach (
                    var channel in
                        this.alarmComponentService.GetChannels(component).OfType<IChannelModel>().Where(
                            channel => channel is IChimed))
                {
                    if (channel is IInputChannelModel && ((IInputChannelModel)channel).SelectedEvents.First() != "ALARM_BURGLAR")
                    {
                        continue;
                    }

                    if (((IChimed)channel).IsChimed)
                    {
                        chimeComponentIds.AddRange(
                            componentIds.Where(componentId => componentId.Key.Equals(component)).Select(
                                componentId => componentId.Value));
                    }
                }
            }

            return chimeComponentIds;
        }

        /// <summary>
        /// Same two-pass structure as GetChimeComponents, filtering on IEntryDoor and
        /// EntryDoorDevice instead of IChimed and IsChimed.
        /// </summary>
        private IEnumerable<string> GetEntranceProcessDeviceComponents(IList<IServiceObject> secArea2AssignedComponentsList, IEnumerable<KeyValuePair<IServiceObject, string>> componentIds)
        {
            var entranceProcessDeviceComponentIds = new List<string>();
            foreach (var channel in secArea2AssignedComponentsList.OfType<IChannelModel>().Where(channel => channel is IEntryDoor))
            {
                if (channel is IInputChannelModel && ((IInputChannelModel)channel).SelectedEvents.First() != "ALARM_BURGLAR")
                {
                    continue;
                }

                if (((IEntryDoor)channel).EntryDoorDevice)
                {
                    entranceProcessDeviceComponentIds.AddRange(
                        componentIds.Where(componentId => componentId.Key == channel).Select(componentId => componentId.Value));
                }
            }

            foreach (var component in secArea2AssignedComponentsList.OfType<IAlarmComponentModel>())
            {
                if (component.GetType() == typeof(IoModuleWirelessComponentModel))
                {
                    continue;
                }

                foreach (
                    var channel in
                        this.alarmComponentService.GetChannels(component).OfType<IChannelModel>().Where(
                            channel => channel is IEntryDoor))
                {
                    if (channel is IInputChannelModel && ((IInputChannelModel)channel).SelectedEvents.First() != "ALARM_BURGLAR")
                    {
                        continue;
                    }

                    if (((IEntryDoor)channel).EntryDoorDevice)
                    {
                        entranceProcessDeviceComponentIds.AddRange(
                            componentIds.Where(componentId => componentId.Key.Equals(component)).Select(
                                componentId => componentId.Value));
                    }
                }
            }

            return entranceProcessDeviceComponentIds;
        }

        /// <summary>
        /// Turns the visitor's event-to-channel map into event-to-id lists. Only enabled channels
        /// contribute, and a channel without a generated id adds nothing. Every resulting entry
        /// starts with an empty reporting group list in Item2.
        /// </summary>
        private IDictionary<Tuple<string, AreaStateType>, Tuple<List<string>, List<string>>> GetEventAssignedOutputs(
            IEnumerable<KeyValuePair<Tuple<string, AreaStateType>, List<IChannelModel>>> events,
            IEnumerable<KeyValuePair<IServiceObject, string>> componentIds)
        {
            IDictionary<Tuple<string, AreaStateType>, Tuple<List<string>, List<string>>> eventAssignedArrays =
                new Dictionary<Tuple<string, AreaStateType>, Tuple<List<string>, List<string>>>();
            foreach (KeyValuePair<Tuple<string, AreaStateType>, List<IChannelModel>> eventInformation in events)
            {
                var ids = new List<string>();

                foreach (var channelModel in eventInformation.Value)
                {
                    if (channelModel.Enabled)
                    {
                        ids.AddRange(
                            componentIds.Where(componentId => componentId.Key.Equals(channelModel)).Select(
                                componentId => componentId.Value));
                    }
                }

                // If the same key shows up more than once in the input, its ids are appended to
                // the existing entry instead of causing a duplicate-key error.
                if (!eventAssignedArrays.ContainsKey(eventInformation.Key))
                {
                    Tuple<List<string>, List<string>> tupleList = new Tuple<List<string>, List<string>>(ids, new List<string>());
                    var newEventAssignedArray =
                        new KeyValuePair<Tuple<string, AreaStateType>, Tuple<List<string>, List<string>>>(eventInformation.Key, tupleList);

                    eventAssignedArrays.Add(newEventAssignedArray);
                }
                else
                {
                    eventAssignedArrays[eventInformation.Key].Item1.AddRange(ids);
                }
            }

            return eventAssignedArrays;
        }

        /// <summary>
        /// PSTN accepts only CID; GSM and IP accept CID, SIA and VDS2465, each mapped to its own
        /// channel-specific type. Any other reporting type throws. A target of any other model type
        /// returns EMPTY.
        /// </summary>
        private AS2ConfigReportingGroupType GetReportingGroupTypeFromTarget(RemoteAlarmRuleTargetModel target)
        {
            if (target.GetType() == typeof(RemoteAlarmRuleTargetPstnModel))
            {
                var pstnRuleTarget = (RemoteAlarmRuleTargetPstnModel)target;

                switch (pstnRuleTarget.ReportingType)
                {
                    case ReportingGroupType.DC05_CID:
                        return AS2ConfigReportingGroupType.PSTN_CID;
                    default:
                        throw new Exception("Unexpected reporting type for PSTN: " + pstnRuleTarget.ReportingType);
                }
            }

            if (target.GetType() == typeof(RemoteAlarmRuleTargetGsmModel))
            {
                var gsmRuleTarget = (RemoteAlarmRuleTargetGsmModel)target;

                switch (gsmRuleTarget.ReportingType)
                {
                    case ReportingGroupType.DC09_CID:
                        return AS2ConfigReportingGroupType.IP_GSM_CID;
                    case ReportingGroupType.DC09_SIA:
                        return AS2ConfigReportingGroupType.IP_GSM_SIA;
                    case ReportingGroupType.VDS2465:
                        return AS2ConfigReportingGroupType.IP_GSM_VDS2465;
                    default:
                        throw new Exception("Unexpected reporting type for GSM: " + gsmRuleTarget.ReportingType);
                }
            }

            if (target.GetType() == typeof(RemoteAlarmRuleTargetIpModel))
            {
                var ipRuleTarget = (RemoteAlarmRuleTargetIpModel)target;

                switch (ipRuleTarget.ReportingType)
                {
                    case ReportingGroupType.DC09_CID:
                        return AS2ConfigReportingGroupType.IP_ETH_CID;
                    case ReportingGroupType.DC09_SIA:
                        return AS2ConfigReportingGroupType.IP_ETH_SIA;
                    case ReportingGroupType.VDS2465:
                        return AS2ConfigReportingGroupType.IP_ETH_VDS2465;
                    default:
                        throw new Exception("Unexpected reporting type for IP: " + ipRuleTarget.ReportingType);
                }
            }

            return AS2ConfigReportingGroupType.EMPTY;
        }

        /// <summary>
        /// Gets all <see cref="As2ConfigReportingGroup"/> that are collected from AS2,
        /// SMS,
        /// VOICE
        /// and CMS groups.
        /// </summary>
        /// <param name="physicalDevice">The device the groups should be collect for.</param>
        /// <returns>The list of reportinggroups</returns>
        private IEnumerable<As2ConfigReportingGroup> GetReportingGroups(IPhysicalDeviceModel physicalDevice)
        {
            var reportingGroups = new List<As2ConfigReportingGroup>();

            // Offset 2 applies when no CMS rule exists. It becomes 1 once a CMS rule takes the ids
            // priority+0 and possibly priority+1.
            int offset = 2;
            // CMS         
            var cmsRules = this.remoteAlarmRuleService.GetRules(this.GetSubDevice(physicalDevice))
                .OfType<RemoteAlarmCmsRuleModel>();

            if (!cmsRules.IsEmpty())
            {
                // Only the first CMS rule is used. The First calls on its associations throw if
                // the rule has no primary or no alternative target association.
                IRemoteAlarmCmsRuleModel rule = cmsRules.First();
                var targetPrimary = (RemoteAlarmRuleTargetModel)this.remoteAlarmRuleService.GetAssociatedTargets(rule, QualifiedName.AlarmSystemRule2TargetsAssociationCollection).First();
                var targetSecondary = (RemoteAlarmRuleTargetModel)this.remoteAlarmRuleService.GetAssociatedTargets(rule, QualifiedName.AlarmSystemRule2AlternativeTargetsAssociationCollection).First();

                // A RemoteAlarmRuleTargetNoAlternativeModel as alternative means only the primary
                // group is built. Otherwise the alternative gets id priority+1. For a CMS rule of
                // priority 0 that gives primary 0 and alternative 1.
                if (targetSecondary.GetType() == typeof(RemoteAlarmRuleTargetNoAlternativeModel))
                {
                    reportingGroups.Add(this.FillReportingGroupTargetInformation(rule, targetPrimary, 0));
                }
                else
                {
                    reportingGroups.Add(this.FillReportingGroupTargetInformation(rule, targetPrimary, 0));
                    reportingGroups.Add(this.FillReportingGroupTargetInformation(rule, targetSecondary, 1));
                }

                offset = 1;
            }

            // CUSTOM
            var remoteAlarmRules = this.remoteAlarmRuleService.GetRules(this.GetSubDevice(physicalDevice));
            foreach (IRemoteAlarmRuleModelBase rule in remoteAlarmRules)
            {
                // Exact type comparison skips only RemoteAlarmCmsRuleModel, which was handled
                // above, so every CMS rule is left out here, not just the first one.
                if (rule.GetType() == typeof(RemoteAlarmCmsRuleModel))
                {
                    continue;
                }

                // Custom rule groups start with no functional monitoring: period 0 and time
                // DateTime.MinValue. Their id follows the same priority plus offset rule as
                // AddEventAssignedReportingGroups, so events and groups line up.
                var reportingGroup = new As2ConfigReportingGroup
                                         {
                                             Name = rule.EntityName,
                                             Id = rule.Priority + offset,
                                             FunctionalMonitoringTime = DateTime.MinValue,
                                             FunctionalMonitoringPeriod = 0
                                         };

                var target = (RemoteAlarmRuleTargetModel)this.remoteAlarmRuleService.GetAssociatedTargets(rule, QualifiedName.AlarmSystemRule2TargetsAssociationCollection).First();

                if (target.GetType() == typeof(RemoteAlarmRuleTargetSmsModel))
                {
                    reportingGroup.ReportingGroupType = AS2ConfigReportingGroupType.GSM_SMS;
                    reportingGroup.Target1 = ((RemoteAlarmRuleTargetSmsModel)target).PhoneNumber;

                    reportingGroup.IsAcknowledgeRequired = false;
                }
                else
                {
                    // Every target that is not SMS is treated as voice. A target of any other type
                    // throws InvalidCastException at the cast.
                    reportingGroup.ReportingGroupType = AS2ConfigReportingGroupType.VOICE;
                    reportingGroup.Target1 = ((RemoteAlarmRuleTargetVoiceModel)target).PhoneNumber;
                    if (((RemoteAlarmRuleTargetVoiceModel)target).AlternativPhoneActive)
                    {
                        reportingGroup.Target2 = ((RemoteAlarmRuleTargetVoiceModel)target).AlternativPhoneNumber;
                    }

                    // Only voice groups can require acknowledgement; every other branch in this
                    // file sets it to false.
                    reportingGroup.IsAcknowledgeRequired = ((RemoteAlarmRuleTargetVoiceModel)target).AcknowlegeRequired;
                }

                reportingGroups.Add(reportingGroup);
            }

            return reportingGroups;
        }

        private int GetRoutineCallIntervalToInt(RoutineCallIntervalType routineCallInterval)
        {
            int result;

            // Converts the interval to seconds. For example, five hours is 5 × 3600 = 18000 and
            // three days is 3 × 86400 = 259200. An unlisted value throws
            // ArgumentOutOfRangeException.
            switch (routineCallInterval)
            {
                case RoutineCallIntervalType.EveryTenMinutes:
                    result = 600;
                    break;
                case RoutineCallIntervalType.EveryHour:
                    result = 3600;
                    break;
                case RoutineCallIntervalType.EveryFiveHours:
                    result = 18000;
                    break;
                case RoutineCallIntervalType.Every24Hours:
                    result = 86400;
                    break;
                case RoutineCallIntervalType.Every3Days:
                    result = 259200;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("routineCallInterval", routineCallInterval, null);
            }

            return result;
        }

        private IDictionary<IZoneModel, IList<string>> GetSecurityAreasAssignedUsers()
        {
            // Checks every user against every security area, keeps only areas with at least one
            // associated user, and stores each user id in its string form.
            IEnumerable<KeyValuePair<IZoneModel, IList<IUserModel>>> secArea2UserDictionary =
                this.zoneService.GetAllZones<ISecurityAreaModel>().Select(secArea =>
                        new KeyValuePair<IZoneModel, IList<IUserModel>>(secArea, this.userService.Users.Where(user => this.userService.IsAssociated(user, secArea)).ToList())).Where(
                    kvp => kvp.Value.Count > 0);

            IDictionary<IZoneModel, IList<string>> secArea2UserIdDictionary =
                new Dictionary<IZoneModel, IList<string>>();

            secArea2UserDictionary.ForEach(
                kvp =>
                    secArea2UserIdDictionary.Add(
                        kvp.Key, kvp.Value.Select(kvp2 => Convert.ToString(kvp2.UserId)).ToList()));

            return secArea2UserIdDictionary;
        }

        private IAlarmSystemSubDeviceModel GetSubDevice(IPhysicalDeviceModel physicalDevice)
        {
            // Single throws unless the device has exactly one alarm system sub device, so every
            // caller depends on that.
            return this.allDevicesCollectionProvider.GetSubDevices<IAlarmSystemSubDeviceModel>(physicalDevice, null).Single();
        }

        /// <summary>
        /// Unlike the chime and entry helpers, this applies no IoModuleWirelessComponentModel
        /// exclusion and no ALARM_BURGLAR filter. Directly assigned two-trigger objects add their
        /// own id, and components add their id once per two-trigger channel.
        /// </summary>
        private IEnumerable<string> GetTwoTriggerComponents(IList<IServiceObject> secArea2AssignedComponentsList, IEnumerable<KeyValuePair<IServiceObject, string>> componentIds)
        {
            List<string> twoTriggerComponentIds = new List<string>();
            foreach (ITwoTriggerDevice channel in secArea2AssignedComponentsList.OfType<ITwoTriggerDevice>().Where(channel => channel.TwoTrigger))
            {
                twoTriggerComponentIds.AddRange(componentIds.Where(componentId => componentId.Key == (IServiceObject)channel).Select(componentId => componentId.Value));
            }

            foreach (IAlarmComponentModel component in secArea2AssignedComponentsList.OfType<IAlarmComponentModel>())
            {
                foreach (ITwoTriggerDevice channel in this.alarmComponentService.GetChannels(component).OfType<ITwoTriggerDevice>().Where(channel => channel.TwoTrigger))
                {
                    twoTriggerComponentIds.AddRange(
                        componentIds.Where(componentId => componentId.Key.Equals(component)).Select(componentId => componentId.Value));
                }
            }

            return twoTriggerComponentIds;
        }

        private bool IsAlarmCodeEnabledFor(ISecurityAreaModel securityArea, QualifiedName association)
        {
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                // True if any sub device linked to the area through the given association has the
                // flag matching that association set. For example, VitalAlarmSecurityAreas checks
                // only VitalAlarmActivated. An association not among the four always yields false.
                return repository.GetAssociatedEntities<IAlarmSystemSubDeviceModel>(securityArea, association).Any(
                    s => ((IAlarmSystemDeviceSetting)s).VitalAlarmActivated && association == QualifiedName.VitalAlarmSecurityAreas
                         || ((IAlarmSystemDeviceSetting)s).PanicAlarmActivated
                         && association == QualifiedName.PanicAlarmSecurityAreas
                         || ((IAlarmSystemDeviceSetting)s).MedicalAlarmActivated
                         && association == QualifiedName.MedicalAlarmSecurityAreas
                         || ((IAlarmSystemDeviceSetting)s).FireAlarmActivated
                         && association == QualifiedName.FireAlarmSecurityAreas);
            }
        }

        private void SerializeUsers(IAs2ConfigParser parser)
        {
            foreach (var kvp in this.userService.Users.Select(model => new KeyValuePair<IUserModel, IUserGroupModel>(model, this.GetAssociatedGroup(model))).Where(kvp => kvp.Value != null).ToList())
            {
                // The user id doubles as time slot id when time-restricted access is active, and
                // -1 marks no slot. The matching slot is written right after its user.
                parser.SerializeUser(kvp.Key, kvp.Value, kvp.Key.UserId, kvp.Key.TimeRestrictedAccessActive ? kvp.Key.UserId : -1);

                if (kvp.Key.TimeRestrictedAccessActive)
                {
                    parser.SerializeTimeSlot(kvp.Key.UserId, kvp.Key.EntityName, kvp.Key.WeekDaysAccess, kvp.Key.AccessTimeFrom, kvp.Key.AccessTimeTo, kvp.Key.SecondTimePeriodActive, kvp.Key.AccessTimeFrom2, kvp.Key.AccessTimeTo2);
                }
            }
        }

        /// <summary>
        /// For each area with external detectors, finds the external detector channel whose logical
        /// name ends with the area digit. First throws InvalidOperationException if no such channel
        /// exists.
        /// </summary>
        private void SerializeExternalDetectors(IPhysicalDeviceModel physicalDevice, IAs2ConfigParser parser)
        {
            var securityAreaModels = this.zoneService.GetAllZones<ISecurityAreaModel>().Where(p => p.ExternalDetectors);
            if (!securityAreaModels.IsEmpty())
            {
                foreach (var securityAreaModel in securityAreaModels)
                {
                    IExternalDetectorChannelModel channel =
                        this.channelService.GetChannels(this.GetSubDevice(physicalDevice))
                            .OfType<IExternalDetectorChannelModel>()
                            .First(p => p.LogicalName.Last() == this.GetSecurityAreaNumberfromUITypeEnum(securityAreaModel.UiType));
                    if (securityAreaModel.ExternalDetectors)
                    {
                        parser.SerializeExternalDetectors(
                            channel,
                            securityAreaModel.SelectedEventsForExternalDetectors.ToList());
                    }
                }
            }
        }

        /// <summary>
        /// Maps the main area to '1' and areas 2 to 4 to their digit, which is compared with the
        /// last character of a channel's logical name. Any other UI type throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private char GetSecurityAreaNumberfromUITypeEnum(UiTypeEnum type)
        {
            char securityArea = '1';
            switch (type)
            {
                case UiTypeEnum.MainSecurityArea:
                    break;
                case UiTypeEnum.SecurityArea2:
                    securityArea = '2';
                    break;
                case UiTypeEnum.SecurityArea3:
                    securityArea = '3';
                    break;
                case UiTypeEnum.SecurityArea4:
                    securityArea = '4';
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type));
            }

            return securityArea;
        }

        /// <summary>
        /// Thrown by ValidateXml with the validator's exception as InnerException. The protected
        /// constructor takes SerializationInfo and StreamingContext and passes them to the base
        /// Exception.
        /// </summary>
        public class McuConfigurationServiceException : Exception
        {
            public McuConfigurationServiceException()
            {
            }

            public McuConfigurationServiceException(string message)
                : base(message)
            {
            }

            public McuConfigurationServiceException(string message, Exception innerException)
                : base(message, innerException)
            {
            }

            protected McuConfigurationServiceException(SerializationInfo info, StreamingContext context)
                : base(info, context)
            {
            }
        }
    }
}
