/*
 * Sidebar view model for wireless glass break detectors that adds one command to the shared base:
 * saving the channel's stay-armed setting through ChannelService.UpdateAndSaveChannel. The channel
 * is typed as IGlassBreakDetectorWirelessChannelModel, the interface the incarnator uses for both
 * the in-wall and the on-wall glass break URNs.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Interactivity.DialogHelper;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces;
using Prism.Interactivity.InteractionRequest;
using System.Windows.Input;

namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel.Components
{
    /// <summary>
    /// The narrower channel type gives this class and the base class typed access to the glass
    /// break channel. On the incarnator's path, the channel is cast before construction, so a
    /// mismatched channel fails there and never reaches this constructor.
    /// </summary>
    public class GlassBreakDetectorWirelessComponentSidebarViewModel : AlarmComponentSidebarViewModelBase<IAlarmComponentModel, IGlassBreakDetectorWirelessChannelModel>,
                                                                      IGlassBreakDetectorWirelessComponentSidebarViewModel
    {
        public GlassBreakDetectorWirelessComponentSidebarViewModel(
            IAlarmComponentModel model,
            IGlassBreakDetectorWirelessChannelModel channelModel,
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
            // The command is built with a can-execute callback, but that callback returns true
            // unconditionally, so the command is always enabled.
            SaveStayArmedCommand = new RelayCommand(ExecuteSaveStayArmedCommand, CanExecuteSaveStayArmedCommand);
        }

        public ICommand SaveStayArmedCommand { get; }

        private bool CanExecuteSaveStayArmedCommand(object obj)
        {
            return true;
        }

        /// <summary>
        /// Saves the channel as it stands. The change-log entry is labelled with the channel's
        /// EntityName rather than the component model's.
        /// </summary>
        private void ExecuteSaveStayArmedCommand(object obj)
        {
            ChannelService.UpdateAndSaveChannel(ChannelModel, "ChangeLogUpdateStayArmed", new LocalizationElement(ChannelModel.EntityName));
        }
    }
}
