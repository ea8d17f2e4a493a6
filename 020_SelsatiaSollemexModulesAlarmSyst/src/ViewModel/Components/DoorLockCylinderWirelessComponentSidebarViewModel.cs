/*
 * Sidebar view model for a wireless door lock cylinder that adds no members of its own. It
 * implements the door lock sidebar interface and passes all ten constructor arguments unchanged to
 * AlarmComponentSidebarViewModelBase. Everything it shows therefore comes from the base class,
 * working on a plain IChannelModel.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Interactivity.DialogHelper;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces;
using Prism.Interactivity.InteractionRequest;

namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel.Components
{
    /// <summary>
    /// Uses plain IChannelModel as the channel type, which matches the incarnator's
    /// WirelessDoorLock case because that case passes the channel through without a cast.
    /// </summary>
    public class DoorLockCylinderWirelessComponentSidebarViewModel : AlarmComponentSidebarViewModelBase<IAlarmComponentModel, IChannelModel>,
                                                                     IDoorLockCylinderWirelessComponentSidebarViewModel
    {
        /// <summary>
        /// When it is built through an Autofac Func&lt;IAlarmComponentModel, IChannelModel, ...&gt;
        /// delegate, the first two arguments come from the delegate call and the other eight come
        /// from the container.
        /// </summary>
        public DoorLockCylinderWirelessComponentSidebarViewModel(
            IAlarmComponentModel model,
            IChannelModel channelModel,
            IAlarmComponentService alarmComponentService,
            IChannelService channelService,
            IZoneService zoneService,
            InteractionRequest<DialogConfirmation> dialogConfirmationInteractionRequest,
            IPropertyValidator nameValidator,
            ISetCategoryAndTypeService setCategoryAndTypeService,
            IAlarmComponentDefinitionMapper componentDefinitionMapper,
            IMultiBindingHistoryKeyHandler historyKeyHandler) : base(model,
                                                                     channelModel,
                                                                     alarmComponentService, 
                                                                     channelService,
                                                                     zoneService,
                                                                     dialogConfirmationInteractionRequest,
                                                                     nameValidator,
                                                                     setCategoryAndTypeService,
                                                                     componentDefinitionMapper,
                                                                     historyKeyHandler)
        {

        }
    }
}
