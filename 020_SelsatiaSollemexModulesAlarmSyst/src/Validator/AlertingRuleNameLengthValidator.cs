/*
 * Adapts the alarm-system length-validation base to alarm rules. Rules are fetched for the default
 * sub-device, and each rule's EntityName is the string handed back for checking. The overrides
 * also supply the rule-truncation message and a three-step navigation path that leads the user to
 * the offending rule in the remote alarm list.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Properties;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Validator
{
    using Resources = Selsatia.Sollemex.Modules.AlarmSystem.Properties.Resources;
    /// <summary>
    /// The base is closed over IRemoteAlarmRuleModelBase, so every override below receives or
    /// returns rule models rather than components.
    /// </summary>
    public class AlertingRuleNameLengthValidator : AlarmSystemLengthValidatorBase<IRemoteAlarmRuleModelBase>
    {
        private readonly IRemoteAlarmRuleService remoteAlarmRuleService;
        private readonly INavigationRequestCreator navigationRequestCreator;

        public AlertingRuleNameLengthValidator(INavigationService navigationService, IDevicesCollectionProvider deviceCollectionProvider,
            IRemoteAlarmRuleService remoteAlarmRuleService, INavigationRequestCreator navigationRequestCreator) : base(navigationService, deviceCollectionProvider)
        {
            this.remoteAlarmRuleService = remoteAlarmRuleService;
            this.navigationRequestCreator = navigationRequestCreator;
        }

        protected override string GetProperty(IRemoteAlarmRuleModelBase serviceObject)
        {
            return serviceObject.EntityName;
        }

        /// <summary>
        /// This is an iterator, so no request is built until the caller enumerates it.
        /// serviceObject.Id is read only when the third step is reached. The steps come in a fixed
        /// order: the project start page first, then the alarm container opened with the alarm
        /// context tag, and last the rule list view. That last view is told which rule to select
        /// through its Id URI string and is tagged with the "ProjectCheck" source.
        /// </summary>
        protected override IEnumerable<INavigationRequest> GetNavigationSteps(IRemoteAlarmRuleModelBase serviceObject)
        {
            yield return NavigationService.CreateNavigationRequestToProjectStartPage();
            yield return navigationRequestCreator.CreateNavigationRequest("AlarmSystemContainer", "MiddleRegion", null, new Dictionary<string, string>
            {
                {
                    "context",
                    NavigationContextTags.Alarm
                }
            });
            yield return navigationRequestCreator.CreateNavigationRequest("RemoteAlarmListView", "MiddleRegion", null, new Dictionary<string, string>
            {
                {
                    "UriItemToSelect",
                    serviceObject.Id.UriString
                },
                {
                    "UiElementToFocus",
                    null
                }
            }, navigationSource: "ProjectCheck");
        }

        protected override string GetText()
        {
            return Resources.NameRuleTruncationValidatorMessage;
        }

        /// <summary>
        /// The rules are taken only from the sub-device returned by the base's GetDefaultSubDevice,
        /// so rules on any other sub-device are not offered for validation.
        /// </summary>
        protected override IEnumerable<IRemoteAlarmRuleModelBase> GetEntitiesForValidationInternal()
        {
            return remoteAlarmRuleService.GetRules(GetDefaultSubDevice());
        }
    }
}
