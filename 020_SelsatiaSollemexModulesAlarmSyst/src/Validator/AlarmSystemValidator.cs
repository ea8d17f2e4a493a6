/*
 * Runs a fixed set of alarm-system consistency checks on the open project and records each problem
 * it finds as a warning or error validation message. Each message carries navigation requests that
 * lead to the place where the problem can be fixed. ValidateInternal runs the checks only when the
 * project has an alarm physical device with at least one alarm sub-device. Every check queries the
 * injected services and reports through one of the private Add... helpers. Those helpers build the
 * navigation sequence, which usually starts with the project start page, and pass the message to
 * the base class Add.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.User.Service;
using Selsatia.Sollemex.Core.Contracts.User.Model;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Modules.AlarmSystem.Properties;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Validator
{
    using Resources = Selsatia.Sollemex.Modules.AlarmSystem.Properties.Resources;

    /// <summary>
    /// Validator for the alarm system module. The ValidatorBase base class supplies
    /// ValidateInternal as the entry point and Add as the sink for messages.
    /// </summary>
    public class AlarmSystemValidator : ValidatorBase, IValidator
    {
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly INavigationRequestCreator navigationRequestCreator;
        /// <summary>
        /// This is a factory rather than a service instance, so each check that needs users calls
        /// it again and works with whatever instance it returns at that moment.
        /// </summary>
        private readonly Func<IUserService> userServiceCreator;
        private readonly IDevicesCollectionProvider devicesCollectionProvider;
        private readonly IAlarmComponentService alarmComponentService;
        private readonly ISecurityAreaService securityAreaService;
        private readonly IBuildingStructureExtractor buildingStructureExtractor;
        private readonly IAlarmSystemSettingsService alarmSystemSettingsService;
        private readonly IRemoteAlarmRuleService remoteAlarmRuleService;
        private readonly IRepositoryFactory repositoryFactory;
        /// <summary>
        /// Set at the start of every ValidateInternal call and null when the project has no alarm
        /// physical device. No other method reads it; the checks receive the device as a parameter
        /// instead.
        /// </summary>
        private IPhysicalDeviceModel alarmDevice;

        /// <summary>
        /// Source labels shown with each message, read from the resources once when the validator
        /// is constructed.
        /// </summary>
        private readonly string errorSourceUser = Resources.AlarmSystemValidatorUserManagment;
        private readonly string errorSourceComponent = Resources.AlarmSystemValidatorAlarmComponent;
        private readonly string errorSourceAlarmRules = Resources.AlarmSystemValidatorAlarmRule;



        /// <summary>
        /// Only stores the dependencies; nothing is queried until validation runs.
        /// </summary>
        public AlarmSystemValidator(
            ICurrentProjectProvider currentProjectProvider,
            INavigationRequestCreator navigationRequestCreator,
            Func<IUserService> userServiceCreator,
            IDevicesCollectionProvider devicesCollectionProvider,
            IAlarmComponentService alarmComponentService,
            ISecurityAreaService securityAreaService,
            IBuildingStructureExtractor buildingStructureExtractor,
            IAlarmSystemSettingsService alarmSystemSettingsService,
            IRemoteAlarmRuleService remoteAlarmRuleService,
            IRepositoryFactory repositoryFactory)
        {
            this.remoteAlarmRuleService = remoteAlarmRuleService;
            this.repositoryFactory = repositoryFactory;
            this.alarmSystemSettingsService = alarmSystemSettingsService;
            this.currentProjectProvider = currentProjectProvider;
            this.navigationRequestCreator = navigationRequestCreator;
            this.userServiceCreator = userServiceCreator;
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.alarmComponentService = alarmComponentService;
            this.securityAreaService = securityAreaService;
            this.buildingStructureExtractor = buildingStructureExtractor;
        }

        protected override void ValidateInternal()
        {
            // Picks the physical device whose SystemType is Alarm. If none matches, alarmDevice
            // stays null and no checks run.
            alarmDevice = devicesCollectionProvider.GetPhysicalDeviceBy(dm => dm.SystemType == SystemTypeEnum.Alarm);

            if (alarmDevice != null)
            {
                // Only the first alarm sub-device is checked; further sub-devices on the same
                // device are ignored.
                var alarmSubDevice = devicesCollectionProvider.GetSubDevices<IAlarmSystemSubDeviceModel>(alarmDevice).FirstOrDefault();
                // A direct cast, so a settings object that is not an IAlarmSystemSettingsModel
                // throws InvalidCastException here. A null value passes through and is handled
                // inside CheckAccountNumber.
                var alarmSystemModel = (IAlarmSystemSettingsModel)alarmSystemSettingsService.SystemSettings;

                // Messages are added in the order of the calls below, which fixes their order in
                // the validation result.
                if (alarmSubDevice != null)
                {
                    CheckKeypadSecurityAreaAssociations();
                    CheckInstallerPin();
                    CheckComponentHardwareIds(alarmSubDevice);
                    CheckTimeSettings(alarmDevice, alarmSubDevice);
                    CheckWeekDayAccess();
                    CheckAccountNumber(alarmSystemModel, alarmSubDevice);
                    CheckUserSecurityAreaAssociations();
                    CheckMotionDetectorRange();
                }
            }
        }

        /// <summary>
        /// Only zones with PetImmunity set are considered. A location linked to two such zones has
        /// its detectors checked twice and can yield the same warning twice.
        /// </summary>
        private void CheckMotionDetectorRange()
        {
            var zones = securityAreaService.GetAllZones<ISecurityAreaModel>().Where(area => area.PetImmunity);
            foreach (var zone in zones)
            {
                var locations = securityAreaService.GetAssociatedZones<ILocationModel>(zone);
                SearchLocationsForComponents(locations);
            }
        }

        private void SearchLocationsForComponents(IEnumerable<ILocationModel> locationModels)
        {
            foreach (var locationModel in locationModels)
            {
                // Keeps components whose TypeUrn exactly matches one of the two motion detector
                // type strings. The comparison is ordinal and case-sensitive.
                var grayMotionDetectors =
                    alarmComponentService.GetComponents(locationModel)
                        .Where(
                            component =>
                                component.TypeUrn.Equals("de.selsatia.schema.components.Alarm.Wireless.MotionDetectorCam") ||
                                component.TypeUrn.Equals("de.selsatia.schema.components.Alarm.Wireless.MotionDetector"));

                IterateAlarmComponents(grayMotionDetectors);
            }
        }

        private void IterateAlarmComponents(IEnumerable<IAlarmComponentModel> alarmComponentModels)
        {
            foreach (var alarmComponentModel in alarmComponentModels)
            {
                // Direct cast of the component's property store channel; a channel that does not
                // implement IDetectorProfile1Aware throws here.
                var ranges = (IDetectorProfile1Aware)alarmComponentService.GetComponentPropertyStoreChannel(alarmComponentModel);

                // Any DetectorProfile1 value other than 0 produces a range warning for that
                // component.
                if (!ranges.DetectorProfile1.Equals(0))
                {
                    AddBuildingStructureMessage(errorSourceComponent, ErrorLevel.Warning,
                        string.Format(Resources.MotationDetectorRangeNeedsToBeAdjusted, alarmComponentModel.EntityName), alarmComponentModel.Id);
                }
            }
        }

        private void CheckInstallerPin()
        {
            // The ?. operators mean that when the user query returns null or no installer exists,
            // installer is null and the check below is skipped.
            var installer = userServiceCreator().GetUserBy(u => u.Type.Equals(BuiltInUserTypes.Installer))?.FirstOrDefault();
            // Only an empty string triggers the warning. A null AlarmPinCode does not, because
            // null is not equal to string.Empty.
            if (installer?.AlarmPinCode == string.Empty)
            {
                // The focus hint "AlarmPinbox" is passed on as UiElementToFocus in the
                // user-management navigation.
                AddUserMessage(errorSourceUser, ErrorLevel.Warning, Resources.MissingInstallerPin, installer.Id, "AlarmPinbox");
            }
        }

        private void CheckWeekDayAccess()
        {
            foreach (var user in userServiceCreator().Users)
            {
                // All() is true for an empty WeekDaysAccess sequence too. Such a user counts as
                // having no weekday access and is flagged when time-restricted access is active.
                if (user.WeekDaysAccess.All(weekday => !weekday) && user.TimeRestrictedAccessActive)
                {
                    AddUserMessage(errorSourceUser, ErrorLevel.Warning, Resources.ConflictingRestrictionConfiguration, user.Id);
                    // Only the first conflicting user is reported; the loop stops there.
                    return;
                }
            }
        }

        private void CheckComponentHardwareIds(ISubDeviceModel subDevice)
        {
            var alarmComponents = alarmComponentService.GetComponents(subDevice);

            if (alarmComponents != null)
            {
                // Each component whose HardwareId is null or empty gets its own error, and each
                // error navigates to that component in the building structure.
                foreach (var alarmComponent in alarmComponents.Where(comp => string.IsNullOrEmpty(comp.HardwareId)))
                {
                    AddBuildingStructureMessage(errorSourceComponent, ErrorLevel.Error,
                        string.Format(Resources.HardwareIdIsMissing, alarmComponent.EntityName), alarmComponent.Id);
                }
            }
        }

        private void CheckTimeSettings(IPhysicalDeviceModel physicalDevice, IAlarmSystemSubDeviceModel subDevice)
        {
            // physicalDevice is already non-null when called from ValidateInternal. The error
            // needs both the project's NTP flag and the sub-device's manual keypad time setting to
            // be true.
            if (physicalDevice != null && currentProjectProvider.GetCurrentOpenedProject().NtpActive && subDevice.ManualTimeSettingAtKeypad)
            {
                // Navigates to the general settings view and selects the "RegionAndTime" tab.
                AddGeneralSettings(errorSourceComponent, ErrorLevel.Error, string.Format(Resources.AlarmValidatorNtpAndManualAreSet, subDevice.EntityName), "RegionAndTime");
            }
        }

        private void CheckUserSecurityAreaAssociations()
        {
            var userService = userServiceCreator();
            // A deferred query, so it is evaluated again for every user tested in the filter
            // below.
            var zones = securityAreaService.GetAllZones<ISecurityAreaModel>().Where(zone => zone.SubType == TypedElementSubTypeEnum.SecurityArea);

            // If no zone has the SecurityArea subtype, All() returns true and every visible user
            // gets an error. ToArray finishes the user filter before any message is added.
            foreach (var user in userService.Users.Where(user => user.IsVisible && zones.All(zone => !userService.IsAssociated(user, zone))).ToArray())
            {
                AddUserMessage(errorSourceUser, ErrorLevel.Error, string.Format(Resources.NoAssignedSecurityArea, user.EntityName), user.Id);
            }
        }

        /// <summary>
        /// Decides which security areas need a keypad and reports those that no keypad with a
        /// hardware id preselects. The repository is disposed when the using block ends.
        /// </summary>
        private void CheckKeypadSecurityAreaAssociations()
        {
            using (var repository = repositoryFactory.CreateRepository())
            {
                var locationModels = repository.GetAllServiceObjects().OfType<ILocationModel>().ToArray();

                //devices on locations
                var devicesOnLocations = locationModels.Where(location => repository.GetAssociatedEntities<IPhysicalDeviceModel>(location, QualifiedName.ComponentsAndTypedElementAssociation).Any(device => devicesCollectionProvider.GetSubDevices<IAlarmSystemSubDeviceModel>(device).Any())).ToArray();

                //components on locations
                var componentsOnLocations = locationModels.Where(location => repository.GetAssociatedEntities<IAlarmComponentModel>(location, QualifiedName.AlarmComponent).Any()).ToArray();

                // Areas linked to any location that holds at least one alarm component.
                var securityAreasUsedByComponents = componentsOnLocations.SelectMany(l => securityAreaService.GetAssociatedZones<ISecurityAreaModel>(l)).Distinct().ToArray();

                //NOT existent components on locations (e.g. if device is related to a location (but not to components))
                var securityAreasUsedByDeviceOnly = devicesOnLocations.SelectMany(l => securityAreaService.GetAssociatedZones<ISecurityAreaModel>(l)).Distinct().ToArray();

                // Areas linked to some location but appearing in neither the component set nor the
                // device set. Array Contains compares by Equals.
                var allUsedSecurityAreas = locationModels.SelectMany(l => securityAreaService.GetAssociatedZones<ISecurityAreaModel>(l)).Distinct().Where(securityArea => !securityAreasUsedByDeviceOnly.Contains(securityArea) && !securityAreasUsedByComponents.Contains(securityArea)).ToArray();

                //all existing areas with some of them unused external detectors (they might still be used by a sensor component instead of a keypad)
                var all = securityAreaService.GetAllZones<ISecurityAreaModel>().Distinct().Where(sa => sa.ExternalDetectors).ToArray();

                //add the securityAreasUsedByDeviceOnly back to be also checked for unused detectors.
                var securityAreas = all.Concat(securityAreasUsedByDeviceOnly).ToArray();

                // Candidate set: the union of component areas, areas with external detectors and
                // device areas, without duplicates.
                var allUsedSecAreas = securityAreasUsedByComponents.Concat(securityAreas).Distinct().ToArray();

                //all security areas preselected by keypads with a hardware id.
                var allSecurityAreaPresetModels = (from location in
                    locationModels.Where(
                        location =>
                            repository.GetAssociatedEntities<IAlarmComponentModel>(location, QualifiedName.AlarmComponent)
                                        .Any(
                                            component =>
                                                component.TypeUrn.Equals("de.selsatia.schema.components.Alarm.Wireless.Keypad") &&
                                                component.HardwareId != string.Empty)).ToArray()
                                                   from securityAreaModel in repository.GetAssociatedEntities<ISecurityAreaModel>(location, QualifiedName.LocationHasZone)
                                                   select securityAreaModel).Distinct().ToArray();

                //create messages for security areas which are not preselected by any keypad
                foreach (var usedSecurityArea in allUsedSecAreas)
                {
                    // Example: area B sits on a location with a motion detector and no keypad, so
                    // it is a candidate that no keypad preselects, and a message is added. A
                    // keypad whose HardwareId is null still counts as preselecting, because only
                    // string.Empty is excluded above.
                    if (!allSecurityAreaPresetModels.Contains(usedSecurityArea))
                    {
                        // Finds the shallowest non-root location, measured by the number of '/'
                        // characters in its id, whose zones all equal this area. A location with
                        // no zones also passes All(). When nothing matches, location is null.
                        var location = locationModels.Where(loc => loc.SubType != TypedElementSubTypeEnum.LocationRoot && securityAreaService.GetAssociatedZones<ISecurityAreaModel>(loc).All(sa => sa.Equals(usedSecurityArea))).OrderBy(loc => loc.Id.Id.Count(c => c == '/')).FirstOrDefault();

                        // Example: area A has ExternalDetectors set, is on no location, holds no
                        // components and has no selected external detector events. It passes every
                        // test here and gets a security-area message that focuses the external
                        // detectors checkbox.
                        if (all.Contains(usedSecurityArea) && !allUsedSecurityAreas.Contains(usedSecurityArea) && !securityAreasUsedByComponents.Contains(usedSecurityArea) &&  !usedSecurityArea.SelectedEventsForExternalDetectors.Any())
                        {
                            AddSecurityAreaMessage(errorSourceComponent, ErrorLevel.Warning,
                                string.Format(Resources.SecurityAreaWithUnusedExternalDetectorsAndWithoutKeypad, usedSecurityArea.EntityName),
                                usedSecurityArea);
                        }
                        else
                        {
                            // All other unpreselected areas point to the found location. If
                            // location is null, the message carries no navigation.
                            AddBuildingStructureMessage(errorSourceComponent, ErrorLevel.Warning,
                                string.Format(Resources.SecurityAreaWithoutKeypad, usedSecurityArea.EntityName),
                                location?.Id);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs only when the settings are not null according to IsNulll() and SecurityGuard is
        /// set.
        /// </summary>
        private void CheckAccountNumber(IAlarmSystemSettingsModel systemSettingsModel, IAlarmSystemSubDeviceModel subDevice)
        {
            if (!systemSettingsModel.IsNulll() && systemSettingsModel.SecurityGuard)
            {
                // SingleOrDefault throws InvalidOperationException when the sub-device has more
                // than one CMS rule. With no CMS rule, cmsRule is null.
                var cmsRule = remoteAlarmRuleService.GetRules(subDevice).OfType<IRemoteAlarmCmsRuleModel>().SingleOrDefault();
                // A missing rule and an empty or null account number are reported the same way.
                var hasError = string.IsNullOrEmpty(cmsRule?.AccountNumber);

                if (hasError)
                {
                    // Without a rule, the URI is null, so the remote alarm list opens with nothing
                    // selected.
                    AddCmsMessage(errorSourceAlarmRules, ErrorLevel.Warning, Resources.CmsRuleAccountNumberNotSet, cmsRule?.Id.UriString);
                }
            }
        }

        private void AddCmsMessage(string errorSource, ErrorLevel errorLevel, string localizedWarning, string cmsUri)
        {
            // ToList runs the iterator now, so the navigation requests are created when the
            // message is added.
            var navigationRequestsToRemoteAlarm = CreateNavigationToRemoteAlarm(cmsUri).ToList();
            Add(new ValidationMessage(errorSource, errorLevel, localizedWarning, navigationRequestsToRemoteAlarm));
        }

        private void AddUserMessage(string errorSource, ErrorLevel errorLevel, string localizedWarning, IIdObject selectedUserId = null, string selectedUiElement = null)
        {
            // AddMessage calls this lambda right away. The returned iterator is not materialized,
            // so its requests are created only when the message's sequence is enumerated, and
            // again on each enumeration.
            AddMessage(errorSource, errorLevel, localizedWarning, () =>
            {
                return CreateNavigationRequestToUserManagment(selectedUserId, selectedUiElement);
            });
        }

        private void AddBuildingStructureMessage(string errorSource, ErrorLevel errorLevel, string localizedWarning, IIdObject selectedtarget = null)
        {
            var navigationRequests = new List<INavigationRequest>();
            // With no target, the message gets an empty navigation list instead of a path.
            if (selectedtarget != null)
            {
                navigationRequests.AddRange(buildingStructureExtractor.GetNavigationRequestsToTargetWithRoot(selectedtarget));
            }
            Add(new ValidationMessage(errorSource, errorLevel, localizedWarning, navigationRequests));
        }

        private void AddSecurityAreaMessage(string errorSource, ErrorLevel errorLevel, string localizedWarning, ISecurityAreaModel securityArea = null)
        {
            // A null area passes a null UriItemToSelect, which opens the security configuration
            // view with nothing selected.
            Add(new ValidationMessage(errorSource, errorLevel, localizedWarning, CreateNavigationRequestToSecurityAreaManagment(securityArea?.Id).ToList()));
        }

        private void AddGeneralSettings(string errorSource, ErrorLevel errorLevel, string localizedWarning, string navigationElement)
        {
            Add(new ValidationMessage(errorSource, errorLevel, localizedWarning, CreateNavigationToGeneralSettings(navigationElement).ToList()));
        }

        private void AddMessage(string errorSource, ErrorLevel errorLevel, string localizedWarning, Func<IEnumerable<INavigationRequest>> createNavigationRequest)
        {
            Add(new ValidationMessage(errorSource, errorLevel, localizedWarning, createNavigationRequest()));
        }

        /// <summary>
        /// Yields two requests in order: the project start page, then the user administration view
        /// with the user to select and the element to focus.
        /// </summary>
        private IEnumerable<INavigationRequest> CreateNavigationRequestToUserManagment(IIdObject selectedUserId, string selectedUiElement)
        {
            yield return CreateNavigationRequestToProjectStartPage();

            // Null values for the user or the element are stored as-is in the parameters.
            var parameters = new Dictionary<string, string> { { "context", NavigationContextTags.GeneralUsers }, { "breadcrumbname", Selsatia.Sollemex.Resources.Resources.User }, { "UriItemToSelect", selectedUserId?.UriString }, { "UiElementToFocus", selectedUiElement } };

            yield return navigationRequestCreator.CreateNavigationRequest(ViewNames.UserAdministrationView, "MiddleRegion", null, parameters, false, "ProjectCheck");
        }

        /// <summary>
        /// Yields three requests in order: start page, alarm context, and the remote alarm list
        /// with the CMS rule to select.
        /// </summary>
        private IEnumerable<INavigationRequest> CreateNavigationToRemoteAlarm(string cmsUri)
        {
            yield return CreateNavigationRequestToProjectStartPage();

            yield return CreateNavigationRequestToAlarmContext();

            var parameters = new Dictionary<string, string> { { "UriItemToSelect", cmsUri } };

            yield return navigationRequestCreator.CreateNavigationRequest("RemoteAlarmListView", "MiddleRegion", null, parameters, false, "ProjectCheck");
        }

        /// <summary>
        /// Yields start page, alarm context, and the general settings view with navigationElement
        /// as the tab to select.
        /// </summary>
        private IEnumerable<INavigationRequest> CreateNavigationToGeneralSettings(string navigationElement)
        {
            yield return CreateNavigationRequestToProjectStartPage();

            yield return CreateNavigationRequestToAlarmContext();

            var parameters = new Dictionary<string, string>
            {
                { "SelectedTab", navigationElement }
            };

            yield return navigationRequestCreator.CreateNavigationRequest("GeneralSettingsView", "MiddleRegion", null, parameters, false, "ProjectCheck");
        }

        /// <summary>
        /// Yields start page, alarm context, and the security configuration view with the area
        /// selected and the external detectors checkbox focused.
        /// </summary>
        private IEnumerable<INavigationRequest> CreateNavigationRequestToSecurityAreaManagment(IIdObject selectedSecurityAreaId)
        {
            yield return CreateNavigationRequestToProjectStartPage();
            yield return CreateNavigationRequestToAlarmContext();
            yield return navigationRequestCreator.CreateNavigationRequest("ConfigureSecurityView", "MiddleRegion", null, new Dictionary<string, string> { { "UriItemToSelect", selectedSecurityAreaId?.UriString }, { "UiElementToFocus", "CheckBoxExternalDetectors" } }, false, "ProjectCheck");
        }

        /// <summary>
        /// Switches the middle region to the alarm system container in the alarm context; every
        /// alarm-related navigation sequence uses this as its second step.
        /// </summary>
        private INavigationRequest CreateNavigationRequestToAlarmContext()
        {
            return navigationRequestCreator.CreateNavigationRequest("AlarmSystemContainer", "MiddleRegion", null, new Dictionary<string, string> { { "context", NavigationContextTags.Alarm } }, false, null);
        }

        /// <summary>
        /// Opens the currently opened project in the middle region using its id. Every navigation
        /// sequence built in this class starts with this request.
        /// </summary>
        private INavigationRequest CreateNavigationRequestToProjectStartPage()
        {
            return navigationRequestCreator.CreateNavigationRequest(
                "OpenedProject",
                "MiddleRegion",
                currentProjectProvider.GetCurrentProjectId(),
                null, false, null);
        }
    }
}
