/*
 * Provides the wireless smoke detector's sidebar view model by binding
 * AlarmComponentSidebarViewModelBase to a plain IChannelModel channel. No members are declared
 * beyond the constructor, so all displayed data and save behaviour are inherited, and the class
 * only adds ISmokeDetectorWirelessComponentSidebarViewModel for this detector type.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Interactivity.DialogHelper;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Prism.Interactivity.InteractionRequest;

namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel.Components
{
    public class SmokeDetectorWirelessComponentSidebarViewModel : AlarmComponentSidebarViewModelBase<IAlarmComponentModel, IChannelModel>, ISmokeDetectorWirelessComponentSidebarViewModel
    {
        #region Constructors

        /// <summary>
        /// Hands each injected dependency to the base constructor unchanged and in its expected
        /// order; nothing else is initialised here, so any changes to setup belong in the base.
        /// </summary>
        public SmokeDetectorWirelessComponentSidebarViewModel(IAlarmComponentModel model, IChannelModel channelModel,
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

        #endregion Constructors
    }
}
