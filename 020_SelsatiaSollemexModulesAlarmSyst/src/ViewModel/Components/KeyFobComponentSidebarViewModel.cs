/*
 * Sidebar view model for a wireless key fob that, beyond the shared base, exposes fixed text
 * labels for what each key does. The four labels are read once in the constructor from
 * AlarmEventFactory.GetDisplayName. They are held in get-only properties, so they do not follow
 * later changes to the component or its channel.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Interactivity.DialogHelper;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Modules.AlarmSystem.Provider;
using Selsatia.Sollemex.Universal.Interfaces;
using Prism.Interactivity.InteractionRequest;

namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel.Components
{
    public class KeyFobComponentSidebarViewModel : AlarmComponentSidebarViewModelBase<IAlarmComponentModel, IChannelModel>,
                                                   IKeyFobComponentSidebarViewModel
    {
        public KeyFobComponentSidebarViewModel(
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
            // The key-to-event assignment is fixed here rather than read from the model: the first
            // key is Disarm, the second ArmAway, the third ArmToStay, and the third and fourth
            // together Panic. No property covers the fourth key alone.
            FirstKeyFunction = AlarmEventFactory.GetDisplayName(AlarmEvent.Disarm);
            SecondKeyFunction = AlarmEventFactory.GetDisplayName(AlarmEvent.ArmAway);
            ThirdKeyFunction = AlarmEventFactory.GetDisplayName(AlarmEvent.ArmToStay);
            ThirdAndFourthKeyFunction = AlarmEventFactory.GetDisplayName(AlarmEvent.Panic);
        }

        /// <summary>
        /// Get-only auto-properties that are assigned only in the constructor, so their text stays
        /// the same for the life of the instance.
        /// </summary>
        public string FirstKeyFunction { get; }
        public string SecondKeyFunction { get; }
        public string ThirdKeyFunction { get; }
        public string ThirdAndFourthKeyFunction { get; }
    }
}
