/*
 * Sidebar view model for a wireless repeater component, built on an alarm component model and its
 * channel model. The constructor hands every dependency unchanged to the generic sidebar base
 * class and keeps no state of its own. The one member it adds exposes the main security area,
 * found through the zone service.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Interactivity.DialogHelper;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Universal.Types;
using Prism.Interactivity.InteractionRequest;
using System;
using System.Linq;

namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel.Components
{
    public class RepeaterWirelessComponentSidebarViewModel : AlarmComponentSidebarViewModelBase<IAlarmComponentModel, IChannelModel>, IRepeaterWirelessComponentSidebarViewModel
    {
        /// <summary>
        /// Arguments are passed to the base constructor by position, so this order must match the
        /// base parameter list exactly.
        /// </summary>
        public RepeaterWirelessComponentSidebarViewModel(
            IAlarmComponentModel model,
            IChannelModel channelModel,
            IAlarmComponentService alarmComponentService,
            IChannelService channelService,
            IZoneService zoneService,
            InteractionRequest<DialogConfirmation> dialogConfirmationInteractionRequest,
            IPropertyValidator nameValidator,
            ISetCategoryAndTypeService setCategoryAndTypeService,
            IAlarmComponentDefinitionMapper componentDefinitionMapper,
            IMultiBindingHistoryKeyHandler historyKeyHandler)
                : base(model, channelModel, alarmComponentService, channelService, zoneService, dialogConfirmationInteractionRequest, nameValidator, setCategoryAndTypeService, componentDefinitionMapper, historyKeyHandler)
        {
        }

        /// <summary>
        /// Recomputed on every read by querying all zones. It returns the first zone whose UiType
        /// is MainSecurityArea, or null if there is none.
        /// </summary>
        public IZoneModel SelectedSecurityArea => ZoneService.GetAllZones<IZoneModel>().FirstOrDefault(zone => zone.UiType.Equals(UiTypeEnum.MainSecurityArea));
    }
}
