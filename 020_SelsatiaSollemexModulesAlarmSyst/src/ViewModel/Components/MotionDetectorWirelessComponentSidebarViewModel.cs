/*
 * Backs the sidebar for a wireless motion detector channel: it offers four detector profiles,
 * tracks the selected one and saves stay-armed, profile and two-trigger edits through the channel
 * service. The constructor builds the profile table and reads the VdsConformity flag in
 * Initialize, then registers an observer that moves SelectedProfile when the channel's
 * DetectorProfile1 changes. SelectedProfile is a position in Profiles, while DetectorProfile1
 * holds a profile's Index, so the save command translates between the two.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Interactivity.DialogHelper;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Channels;
using Selsatia.Sollemex.Modules.AlarmSystem.Properties;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Helper;
using Prism.Interactivity.InteractionRequest;

namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel.Components
{
    using Resources = Selsatia.Sollemex.Modules.AlarmSystem.Properties.Resources;
    public class MotionDetectorWirelessComponentSidebarViewModel : AlarmComponentSidebarViewModelBase<IAlarmComponentModel, IMotionDetectorWirelessChannelModel>, IMotionDetectorWirelessComponentSidebarViewModel
    {
        #region Fields

        private readonly IAlarmSystemSettingsService alarmSystemSettingsService;

        /// <summary>
        /// Maps keys 0 to 3 to the profile view models created in Initialize; it must be filled
        /// before the observer callback reads it.
        /// </summary>
        private IDictionary<int, IAlarmComponentProfileViewModel> profiles;

        #endregion Fields

        #region Constructors

        public MotionDetectorWirelessComponentSidebarViewModel(IAlarmComponentModel model,
            IMotionDetectorWirelessChannelModel channelModel,
            IAlarmComponentService alarmComponentService,
            IChannelService channelService,
            IZoneService zoneService,
            InteractionRequest<DialogConfirmation> dialogConfirmationInteractionRequest,
            IPropertyValidator nameValidator,
            ISetCategoryAndTypeService setCategoryAndTypeService,
            IAlarmComponentDefinitionMapper componentDefinitionMapper,
            IMultiBindingHistoryKeyHandler historyKeyHandler,
            IAlarmSystemSettingsService alarmSystemSettingsService,
            Func<int, string, IAlarmComponentProfileViewModel> profileCreator)
            : base(model, channelModel, alarmComponentService, channelService, zoneService, dialogConfirmationInteractionRequest, nameValidator, setCategoryAndTypeService, componentDefinitionMapper, historyKeyHandler)
        {
            this.alarmSystemSettingsService = alarmSystemSettingsService;
            // The stay-armed save passes a change-log key and the channel's entity name to the
            // service; the profile and two-trigger saves use the plain overload.
            SaveStayArmedCommand = new RelayCommand(ExecuteSaveStayArmedCommand, CanExecuteSaveStayArmedCommand);
            SaveProfileCommand = new RelayCommand(ExecuteSaveProfileCommand, CanExecuteSaveProfileCommand);
            SaveTwoTriggerCommand = new RelayCommand(ExecuteSaveTwoTriggerCommand);

            // Must run before the observer is registered, because the observer callback indexes
            // the profiles dictionary built here.
            Initialize(profileCreator);

            PropertyObserverFactory.CreateStatic(channelModel, () => channelModel.DetectorProfile1, channel =>
            {
                // Looks up the profile stored under the key equal to the new DetectorProfile1 and
                // takes its Index, or 0 when that entry is null.
                SelectedProfile = profiles[channel.DetectorProfile1]?.Index ?? 0;
            }, false).Register(this);
        }

        #endregion Constructors

        #region Properties

        public ICommand SaveStayArmedCommand { get; }

        public ICommand SaveProfileCommand { get; }

        public ICommand SaveTwoTriggerCommand { get; }

        public IEnumerable<IAlarmComponentProfileViewModel> Profiles { get; private set; }

        /// <summary>
        /// Position of the chosen profile in Profiles, held through the base class Get/Set storage.
        /// </summary>
        public int SelectedProfile
        {
            get => Get<int>();
            set => Set(value);
        }
        /// <summary>
        /// Copied once from the system settings in Initialize; as a plain auto-property it does not
        /// follow later settings changes.
        /// </summary>
        public bool VdsConformityActive { get; private set; }
        #endregion Properties


        #region


        /// <summary>
        /// Returns the key of the first entry whose profile Index equals index, or the first key
        /// when none matches; with the table from Initialize, index 2 gives the key of the profile
        /// whose Index is 2, while an unknown value such as 9 falls back to the first key. An empty
        /// dictionary makes First throw.
        /// </summary>
        private static int FindProfilePosition(IDictionary<int, IAlarmComponentProfileViewModel> values, int index)
        {
            return values.Any(kvp => kvp.Value.Index == index) ? values.First(kvp => kvp.Value.Index == index).Key : values.First().Key;
        }

        #endregion

        #region Command-Methods

        private bool CanExecuteSaveStayArmedCommand(object obj)
        {
            return true;
        }

        private void ExecuteSaveStayArmedCommand(object obj)
        {
            ChannelService.UpdateAndSaveChannel(ChannelModel, "ChangeLogUpdateStayArmed", new LocalizationElement(ChannelModel.EntityName));
        }

        private void ExecuteSaveProfileCommand(object obj)
        {
            // Turns the selected position back into a profile Index: with SelectedProfile 2, the
            // third element of Profiles supplies the value written to DetectorProfile1 before
            // saving.
            ChannelModel.DetectorProfile1 = Profiles.ToArray()[SelectedProfile].Index;
            ChannelService.UpdateAndSaveChannel(ChannelModel);
        }

        private void ExecuteSaveTwoTriggerCommand(object obj)
        {
            ChannelService.UpdateAndSaveChannel(ChannelModel);
        }

        private bool CanExecuteSaveProfileCommand(object obj)
        {
            return true;
        }

        #endregion

        #region private Methods

        private void Initialize(Func<int, string, IAlarmComponentProfileViewModel> profileCreator)
        {
            profiles = new Dictionary<int, IAlarmComponentProfileViewModel>
            {
                {0, profileCreator(0, Resources.MotionDetectorProfile0)},
                {1, profileCreator(1, Resources.MotionDetectorProfile1)},
                {2, profileCreator(2, Resources.MotionDetectorProfile2)},
                {3, profileCreator(3, Resources.MotionDetectorProfile3)},
            };

            // Snapshot of the dictionary values; its order defines the positions that
            // SelectedProfile refers to.
            Profiles = profiles.Values.ToArray();

            SelectedProfile = FindProfilePosition(profiles, ChannelModel.DetectorProfile1);

            // The as-cast yields null when SystemSettings is not an IAlarmSystemSettingsModel, and
            // the next line then throws, so the settings service must supply that type.
            var config = alarmSystemSettingsService.SystemSettings as IAlarmSystemSettingsModel;
            VdsConformityActive = config.VdsConformity;
        }

        #endregion
    }
}
