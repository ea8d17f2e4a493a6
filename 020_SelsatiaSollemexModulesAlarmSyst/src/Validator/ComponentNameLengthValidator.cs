/*
 * Adapts the alarm-system length-validation base to alarm components. It reads components of the
 * default sub-device from the component service, checks each one's EntityName, uses the
 * component-truncation message, and links back to the component through the navigation service's
 * generic location request.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Modules.AlarmSystem.Properties;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Validator
{
    using Resources = Selsatia.Sollemex.Modules.AlarmSystem.Properties.Resources;
    internal class ComponentNameLengthValidator : AlarmSystemLengthValidatorBase<IAlarmComponentModel>
    {
        private readonly IAlarmComponentService alarmComponentService;

        public ComponentNameLengthValidator(IAlarmComponentService componentService, IDevicesCollectionProvider devicesCollectionProvider, INavigationService navigationService)
            : base(navigationService, devicesCollectionProvider)
        {
            alarmComponentService = componentService;
        }

        protected override string GetProperty(IAlarmComponentModel serviceObject)
        {
            return serviceObject.EntityName;
        }

        /// <summary>
        /// Unlike the rule validator, no path is built by hand. The navigation service derives the
        /// route from the component's own location, tagged with the "ProjectCheck" source.
        /// </summary>
        protected override IEnumerable<INavigationRequest> GetNavigationSteps(IAlarmComponentModel serviceObject)
        {
            return NavigationService.CreateNavigationRequestToLocation(serviceObject, "ProjectCheck");
        }

        protected override string GetText()
        {
            return Resources.NameComponentTruncationValidatorMessage;
        }

        /// <summary>
        /// Only components of the base's default sub-device are returned.
        /// </summary>
        protected override IEnumerable<IAlarmComponentModel> GetEntitiesForValidationInternal()
        {
            return alarmComponentService.GetComponents(GetDefaultSubDevice());
        }
    }
}
