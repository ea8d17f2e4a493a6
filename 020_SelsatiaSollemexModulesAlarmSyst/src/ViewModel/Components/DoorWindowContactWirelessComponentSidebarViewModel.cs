/*
 * Sidebar view model for a wireless door/window contact that lets the user choose which of the
 * channel's two contacts, internal and external, are in use. The user can save that choice or save
 * the stay-armed setting. The channel's EnableInternal and EnableExternal flags are the source of
 * truth. UseBoth, UseInternalOnly and UseExternalOnly are derived from them in
 * UpdateContactProperties, which runs once in the constructor and again when either flag is
 * observed to change. Both commands save through ChannelService.UpdateAndSaveChannel with a
 * change-log key and the component's name.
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
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using Prism.Interactivity.InteractionRequest;
using System.Windows.Input;

namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel.Components
{
    public class DoorWindowContactWirelessComponentSidebarViewModel : AlarmComponentSidebarViewModelBase<IAlarmComponentModel, IDoorWindowContactWirelessChannelModel>,
                                                                      IDoorWindowContactWirelessComponentSidebarViewModel
    {
        public DoorWindowContactWirelessComponentSidebarViewModel(
            IAlarmComponentModel model,
            IDoorWindowContactWirelessChannelModel channelModel,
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
            SaveStayArmedCommand = new RelayCommand(ExecuteSaveStayArmedCommand);
            SaveContactSettingCommand = new RelayCommand(ExecuteSaveContactSettingCommand);
            // Sets the three Use flags from the channel's current state before any observer
            // exists, so the view starts out matching the stored settings.
            UpdateContactProperties();

            // The observers recompute the Use flags whenever EnableExternal or EnableInternal
            // changes, including changes made by UpdateContactsUsage. The value passed to the
            // callback is ignored, and the flags are recomputed from both properties.
            PropertyObserverFactory.CreateStatic(
                ChannelModel,
                () => ChannelModel.EnableExternal,
                _ => UpdateContactProperties()).Register(this);

            PropertyObserverFactory.CreateStatic(
                ChannelModel,
                () => ChannelModel.EnableInternal,
                _ => UpdateContactProperties()).Register(this);
        }

        public ICommand SaveStayArmedCommand { get; }
        public ICommand SaveContactSettingCommand { get; }

        public bool UseBoth
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool UseExternalOnly
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool UseInternalOnly
        {
            get => Get<bool>();
            set => Set(value);
        }

        private void ExecuteSaveStayArmedCommand(object obj)
        {
            // Saves the channel as it stands. The change-log entry is labelled with the component
            // model's EntityName, not the channel's.
            ChannelService.UpdateAndSaveChannel(ChannelModel, "ChangeLogUpdateStayArmed", new LocalizationElement(Model.EntityName));
        }
        
        private void ExecuteSaveContactSettingCommand(object obj)
        {
            // The command parameter selects the contact mode. A null or non-string parameter
            // leaves both enable flags as they were, but the channel is still saved and logged.
            UpdateContactsUsage(obj as string);
            ChannelService.UpdateAndSaveChannel(ChannelModel, "ChangeLogUpdatedContactSettings", new LocalizationElement(Model.EntityName));
        }

        /// <summary>
        /// Maps the view's parameter strings onto the two enable flags; for example,
        /// "Contact.External" sets EnableInternal false and EnableExternal true. Matching is exact
        /// and case-sensitive, and any other string changes nothing.
        /// </summary>
        private void UpdateContactsUsage(string parameter)
        {
            switch (parameter)
            {
                case "Contact.Both":
                    {
                        ChannelModel.EnableInternal = true;
                        ChannelModel.EnableExternal = true;
                        break;
                    }

                case "Contact.Internal":
                    {
                        ChannelModel.EnableInternal = true;
                        ChannelModel.EnableExternal = false;
                        break;
                    }

                case "Contact.External":
                    {
                        ChannelModel.EnableInternal = false;
                        ChannelModel.EnableExternal = true;
                        break;
                    }

                default:
                    break;
            }
        }
        /// <summary>
        /// At most one of the three flags ends up true. Example: EnableInternal true and
        /// EnableExternal false give UseInternalOnly true and the other two false. When both enable
        /// flags are false, all three Use flags are false, so no mode is selected.
        /// </summary>
        private void UpdateContactProperties()
        {
            UseInternalOnly = ChannelModel.EnableInternal && !ChannelModel.EnableExternal;
            UseExternalOnly = !ChannelModel.EnableInternal && ChannelModel.EnableExternal;
            UseBoth = ChannelModel.EnableInternal && ChannelModel.EnableExternal;
        }
    }
}
