/*
 * Produces warning-level validation messages for a project that is set to VdS conformity, and only
 * while the release feature toggle is on. ValidateInternal checks both conditions, then runs four
 * checks in turn: security-area options, sub-device radio and bypass settings, the main area's
 * arming order, and two-trigger motion detectors. Each finding becomes a ValidationMessage passed
 * to the base class through Add. Each message carries navigation requests that lead from the
 * opened project through the alarm container to the view or component that needs changing.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Validator
{
    using System.Collections.Generic;
    using System.Linq;

    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Buildings;
    using Selsatia.Sollemex.Core.Contracts.Components;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Navigation;
    using Selsatia.Sollemex.Core.Contracts.Validation;
    using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
    using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
    using Selsatia.Sollemex.Modules.AlarmSystem.Properties;
    using Selsatia.Sollemex.Universal.FeatureToggles;

    using Prism.Events;

    public class VdsHomeValidator : ValidatorBase, IValidator
    {
        private readonly IAlarmComponentService alarmComponentService;
        private readonly IBuildingStructureExtractor buildingStructureExtractor;
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IAlarmSystemSettingsService alarmSystemSettingsService;
        private readonly INavigationRequestCreator navigationRequestCreator;
        private readonly ISecurityAreaService securityAreaService;

        public VdsHomeValidator(
            ICurrentProjectProvider projectProvider,
            INavigationRequestCreator requestCreator,
            IAlarmSystemSettingsService alarmSystemSettingsService,
            ISecurityAreaService securityAreaService,
            IAlarmComponentService alarmComponentService,
            IBuildingStructureExtractor buildingStructureExtractor
        )
        {
            this.currentProjectProvider = projectProvider;
            this.navigationRequestCreator = requestCreator;
            this.alarmSystemSettingsService = alarmSystemSettingsService;
            this.securityAreaService = securityAreaService;
            this.alarmComponentService = alarmComponentService;
            this.buildingStructureExtractor = buildingStructureExtractor;
        }

        protected override void ValidateInternal()
        {
            // The cast runs before the toggle check, so the settings object must implement
            // IAlarmSystemSettingsModel even when validation is then skipped.
            var settingsModel = (IAlarmSystemSettingsModel)this.alarmSystemSettingsService.SystemSettings;
            var subDeviceModel = this.alarmSystemSettingsService.GetSubDevice();

            // Either the toggle being off or VdsConformity being false ends validation without
            // adding any message.
            if (!FeatureToggle.Instance["ShowAs2SecondReleaseFeatures"] || !settingsModel.VdsConformity)
            {
                return;
            }

            this.ValidateSecurityAreas();
            this.ValidateSubDeviceSettings(subDeviceModel);
            this.ValidateArmingOrder();
            this.ValidateForNoActiveTwoTriggerDevice(subDeviceModel);
        }

        /// <summary>
        /// Each zone runs three independent checks, so one area can yield zero to three warnings,
        /// each naming the area and the control to focus.
        /// </summary>
        private void ValidateSecurityAreas()
        {
            foreach (var securityArea in this.securityAreaService.GetAllZones<ISecurityAreaModel>())
            {
                this.CheckSecurityArea(
                    securityArea,
                    area => area.PetImmunity,
                    Resources.VdSHomePetAlarmValidatorMessage,
                    "CheckBoxPetImmunity"
                );
                // The check is inverted: the warning fires when Inevitability is false.
                this.CheckSecurityArea(
                    securityArea,
                    area => !area.Inevitability,
                    Resources.VdSHomeSluiceFunctionValidatorMessage,
                    "RadioButtonSluice"
                );
                this.CheckSecurityArea(
                    securityArea,
                    area => area.ExternalDetectors,
                    Resources.VdSHomeExternalDetectorsValidatorMessage,
                    "CheckBoxExternalDetectors"
                );
            }
        }

        /// <summary>
        /// checkParameter returns true when the setting breaks the rule, and only then is a message
        /// added.
        /// </summary>
        private void CheckSecurityArea(
            ISecurityAreaModel securityArea,
            System.Func<ISecurityAreaModel, bool> checkParameter,
            string resourceText,
            string uiElementToSelect = null
        )
        {
            if (checkParameter(securityArea))
            {
                this.AddMessageToSecurityArea(resourceText, securityArea, uiElementToSelect);
            }
        }

        /// <summary>
        /// The type pattern is false for null or for a sub-device without these settings, so both
        /// of those cases add no message here.
        /// </summary>
        private void ValidateSubDeviceSettings(ISubDeviceModel subDeviceModel)
        {
            if (subDeviceModel is IAlarmSystemDeviceSetting alarmSystemDeviceSetting)
            {
                // Warns when frequency hopping is turned off, and points the user to the
                // RegionAndTime tab.
                this.CheckSubDeviceSetting(
                    alarmSystemDeviceSetting,
                    setting => !setting.UseRFFrequenceHopping,
                    Resources.VdsHomeFrequencyHoppingValidatorMessage,
                    "RegionAndTime"
                );
                this.CheckSubDeviceSetting(
                    alarmSystemDeviceSetting,
                    setting => setting.BypassActive,
                    Resources.VdsHomeBypassValidatorMessage,
                    "Bypass"
                );
            }
        }

        private void CheckSubDeviceSetting(
            IAlarmSystemDeviceSetting alarmSystemDeviceSetting,
            System.Func<IAlarmSystemDeviceSetting, bool> checkParameter,
            string resourceText,
            string navigationElement
        )
        {
            if (checkParameter(alarmSystemDeviceSetting))
            {
                this.AddMessageToGeneralSettings(resourceText, navigationElement);
            }
        }

        /// <summary>
        /// An arming order of 0 counts as not set, and the warning sends the user to the
        /// ArmingOrder tab.
        /// </summary>
        private void ValidateArmingOrder()
        {
            if (this.securityAreaService.GetMainSecurityArea().ArmingOrder == 0)
            {
                this.AddMessageToGeneralSettings(Resources.VdsHomeArmingOrderValidatorMessage, "ArmingOrder");
            }
        }

        /// <summary>
        /// Without a sub-device there are no components to inspect, so this check adds nothing.
        /// </summary>
        private void ValidateForNoActiveTwoTriggerDevice(ISubDeviceModel subDeviceModel)
        {
            if (subDeviceModel == null)
            {
                return;
            }

            // Only the two wireless motion detector model types are examined, and all other
            // components are ignored.
            var motionDetectorComponents = this.alarmComponentService.GetComponents(subDeviceModel)
                .Where(cmp => cmp is MotionDetectorCamWirelessComponentModel
                              || cmp is MotionDetectorWirelessComponentModel);

            foreach (var motionDetectorComponent in motionDetectorComponents)
            {
                // Channels that do not implement ITwoTriggerDevice are filtered out before the
                // cast, so the cast cannot fail. A component gets one warning however many of its
                // channels have TwoTrigger set.
                var activeTwoTriggerDevice = this.alarmComponentService.GetChannels(motionDetectorComponent)
                    .Where(ch => ch is ITwoTriggerDevice)
                    .Any(ttd => ((ITwoTriggerDevice)ttd).TwoTrigger);

                if (activeTwoTriggerDevice)
                {
                    // ToList evaluates the extractor's navigation path to the component once, when
                    // the message is built.
                    var createNavigationRequest = this.buildingStructureExtractor
                        .GetNavigationRequestsToTargetWithRoot(motionDetectorComponent.Id, "ProjectCheck")
                        .ToList();

                    this.AddMessage(
                        string.Format(Resources.VdsHomeTwoTriggerOnComponentValidatorMessage, motionDetectorComponent.EntityName),
                        createNavigationRequest
                    );
                }
            }
        }

        /// <summary>
        /// Points the user to a tab of the general settings view, with navigationElement as the
        /// selected tab.
        /// </summary>
        private void AddMessageToGeneralSettings(string validationResourceText, string navigationElement)
        {
            var navigationParameters = new Dictionary<string, string>
                {{ "SelectedTab", navigationElement }};

            this.AddMessage(
                validationResourceText,
                this.CreateNavigationRequestToAlarm("GeneralSettingsView", navigationParameters)
            );
        }

        /// <summary>
        /// validationResourceText is a format string whose {0} receives the area's name. The area's
        /// URI selects it in the view, and uiElementToSelect names the control to focus.
        /// </summary>
        private void AddMessageToSecurityArea(
            string validationResourceText,
            ISecurityAreaModel securityArea,
            string uiElementToSelect
        )
        {
            var navigationParameters = new Dictionary<string, string>
                {{ "UriItemToSelect", securityArea.Id.UriString },{ "UiElementToFocus", uiElementToSelect }};

            this.AddMessage(
                string.Format(validationResourceText, securityArea.EntityName),
                this.CreateNavigationRequestToAlarm("ConfigureSecurityView", navigationParameters)
            );
        }

        /// <summary>
        /// Every message from this validator has Warning level and the same error source text.
        /// </summary>
        private void AddMessage(
            string messageText,
            IEnumerable<INavigationRequest> createNavigationRequest
        )
        {
            this.Add(
                new ValidationMessage(
                    Resources.VdsHomeValidatorErrorSource,
                    ErrorLevel.Warning,
                    messageText,
                    createNavigationRequest
                )
            );
        }

        /// <summary>
        /// This is an iterator, so nothing runs until the result is enumerated. The current project
        /// id is read at that point, and the requests are created again on each enumeration.
        /// </summary>
        private IEnumerable<INavigationRequest> CreateNavigationRequestToAlarm(
            string viewName,
            Dictionary<string, string> navigationParameters = null
        )
        {
            // Step one opens the current project in the middle region.
            yield return this.navigationRequestCreator.CreateNavigationRequest(
                "OpenedProject",
                "MiddleRegion",
                this.currentProjectProvider.GetCurrentProjectId(),
                null,
                false,
                null
            );
            // Step two shows the alarm system container in the alarm context.
            yield return this.navigationRequestCreator.CreateNavigationRequest(
                "AlarmSystemContainer",
                "MiddleRegion",
                null,
                new Dictionary<string, string> { { "context", NavigationContextTags.Alarm } },
                false,
                null
            );
            // Step three opens the target view with its parameters. For example, a bypass warning
            // arrives at GeneralSettingsView with SelectedTab=Bypass. Only this step passes
            // "ProjectCheck" as the last argument.
            yield return this.navigationRequestCreator.CreateNavigationRequest(
                viewName,
                "MiddleRegion",
                null,
                navigationParameters,
                false,
                "ProjectCheck"
            );
        }
    }
}
