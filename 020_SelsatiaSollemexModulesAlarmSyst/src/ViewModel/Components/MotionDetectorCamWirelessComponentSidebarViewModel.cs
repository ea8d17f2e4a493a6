/*
 * Sidebar view model for a wireless camera motion detector channel, with save commands that push
 * channel model changes through ChannelService. Two lists of detection profiles are built from the
 * injected creator. Each list has a selected position that is kept in step with the channel's
 * DetectorProfile1 or DetectorProfile2 in both directions: property observers update the position
 * when the model changes, and the save commands write the chosen profile back to the model. The
 * constructor registers those observers first, then calls Initialize, which builds the
 * dictionaries, sets the initial selections and reads the VdS conformity flag from the system
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using Prism.Interactivity.InteractionRequest;

namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel.Components
{
	using Resources = Selsatia.Sollemex.Modules.AlarmSystem.Properties.Resources;
	public class MotionDetectorCamWirelessComponentSidebarViewModel : AlarmComponentSidebarViewModelBase<IAlarmComponentModel, IMotionDetectorCamWirelessChannelModel>, IMotionDetectorCamWirelessComponentSidebarViewModel, IAlarmComponentSidebarViewModelBase<IAlarmComponentModel, IMotionDetectorCamWirelessChannelModel>, IAlarmComponentViewModelBase<IAlarmComponentModel, IMotionDetectorCamWirelessChannelModel>, IWeakEventListenerHost, IAsyncConstructor, IAlarmComponentDetectorSidebarViewModelBase
	{
		/// <summary>
		/// Used only in Initialize, to read the VdS conformity setting once.
		/// </summary>
		private readonly IAlarmSystemSettingsService alarmSystemSettingsService;

		public ICommand SaveStayArmedCommand { get; }

		public ICommand SaveFirstProfileCommand { get; }

		public ICommand SaveSecondProfileCommand { get; }

		public ICommand SaveTwoTriggerCommand { get; }

		public IEnumerable<IAlarmComponentProfileViewModel> FirstProfiles { get; set; }

		/// <summary>
		/// Holds a key of firstProfiles, meaning a list position, not the profile Index stored on
		/// the channel.
		/// </summary>
		public int SelectedFirstProfile
		{
			get => Get<int>();
			set => Set(value);
		}

		public IEnumerable<IAlarmComponentProfileViewModel> SecondProfiles { get; set; }

		/// <summary>
		/// Holds a key of secondProfiles; position 0 stands for profile index 2 and position 1 for
		/// index 3.
		/// </summary>
		public int SelectedSecondProfile
		{
			get => Get<int>();
			set => Set(value);
		}

		/// <summary>
		/// Set once in Initialize from the system settings; later changes to that setting are not
		/// observed here.
		/// </summary>
		public bool VdsConformityActive { get; private set; }

		/// <summary>
		/// Maps list position to profile view model; the Index of each value is the number written
		/// to the channel.
		/// </summary>
		private IDictionary<int, IAlarmComponentProfileViewModel> firstProfiles { get; set; }

		private IDictionary<int, IAlarmComponentProfileViewModel> secondProfiles { get; set; }

		public MotionDetectorCamWirelessComponentSidebarViewModel(IAlarmComponentModel model, IMotionDetectorCamWirelessChannelModel channelModel, IAlarmComponentService alarmComponentService, IChannelService channelService, IZoneService zoneService, InteractionRequest<DialogConfirmation> dialogConfirmationInteractionRequest, IPropertyValidator nameValidator, ISetCategoryAndTypeService setCategoryAndTypeService, IAlarmComponentDefinitionMapper componentDefinitionMapper, IMultiBindingHistoryKeyHandler historyKeyHandler, IAlarmSystemSettingsService alarmSystemSettingsService, Func<int, string, IAlarmComponentProfileViewModel> profileCreator)
			: base(model, channelModel, alarmComponentService, channelService, zoneService, dialogConfirmationInteractionRequest, nameValidator, setCategoryAndTypeService, componentDefinitionMapper, historyKeyHandler)
		{
			this.alarmSystemSettingsService = alarmSystemSettingsService;
			SaveStayArmedCommand = new RelayCommand(ExecuteSaveStayArmedCommand, CanExecuteSaveStayArmedCommand);
			SaveFirstProfileCommand = new RelayCommand(ExecuteSaveFirstProfileCommand, CanExecuteSaveFirstProfileCommand);
			SaveSecondProfileCommand = new RelayCommand(ExecuteSaveSecondProfileCommand, CanExecuteSaveSecondProfileCommand);
			SaveTwoTriggerCommand = new RelayCommand(ExecuteSaveTwoTriggerCommand);
			// When the model's DetectorProfile1 changes elsewhere, the selected position is
			// derived again so the view follows the model.
			PropertyObserverFactory.CreateStatic(channelModel, () => channelModel.DetectorProfile1, delegate(IMotionDetectorCamWirelessChannelModel channel)
			{
				SelectedFirstProfile = FindProfilePosition(firstProfiles, ((IDetectorProfile1Aware)channel).DetectorProfile1);
			}).Register(this);
			PropertyObserverFactory.CreateStatic(channelModel, () => channelModel.DetectorProfile2, delegate(IMotionDetectorCamWirelessChannelModel channel)
			{
				SelectedSecondProfile = FindProfilePosition(secondProfiles, ((IDetectorProfile2Aware)channel).DetectorProfile2);
			}).Register(this);
			Initialize(profileCreator);
		}

		/// <summary>
		/// Returns the key of the first entry whose profile Index equals index, or else the first
		/// entry's key. With secondProfiles, index 3 gives key 1, and index 0 matches nothing and
		/// gives key 0. An empty dictionary would make First throw.
		/// </summary>
		private static int FindProfilePosition(IDictionary<int, IAlarmComponentProfileViewModel> values, int index)
		{
			if (values.Any((KeyValuePair<int, IAlarmComponentProfileViewModel> kvp) => kvp.Value.Index == index))
			{
				return values.First((KeyValuePair<int, IAlarmComponentProfileViewModel> kvp) => kvp.Value.Index == index).Key;
			}
			return values.First().Key;
		}

		private bool CanExecuteSaveStayArmedCommand(object obj)
		{
			return true;
		}

		/// <summary>
		/// Saves the channel as it stands, logging the change under the key
		/// ChangeLogUpdateStayArmed with the entity name; no field is assigned here.
		/// </summary>
		private void ExecuteSaveStayArmedCommand(object obj)
		{
			ChannelService.UpdateAndSaveChannel(ChannelModel, "ChangeLogUpdateStayArmed", new LocalizationElement(ChannelModel.EntityName));
		}

		/// <summary>
		/// Turns the selected position back into a profile Index through the dictionary; for first
		/// profiles the two numbers are equal, e.g. position 2 stores index 2.
		/// </summary>
		private void ExecuteSaveFirstProfileCommand(object obj)
		{
			((IDetectorProfile1Aware)ChannelModel).DetectorProfile1 = firstProfiles[SelectedFirstProfile].Index;
			ChannelService.UpdateAndSaveChannel(ChannelModel);
		}

		private bool CanExecuteSaveFirstProfileCommand(object obj)
		{
			return true;
		}

		/// <summary>
		/// Reads the profile from the SecondProfiles array at the selected position rather than
		/// from the dictionary, and stores that profile's Index in DetectorProfile2.
		/// </summary>
		private void ExecuteSaveSecondProfileCommand(object obj)
		{
			((IDetectorProfile2Aware)ChannelModel).DetectorProfile2 = SecondProfiles.ToArray()[SelectedSecondProfile].Index;
			ChannelService.UpdateAndSaveChannel(ChannelModel);
		}

		/// <summary>
		/// Persists whatever the channel model currently holds, with no change-log key; no value is
		/// set before the save.
		/// </summary>
		private void ExecuteSaveTwoTriggerCommand(object obj)
		{
			ChannelService.UpdateAndSaveChannel(ChannelModel);
		}

		private bool CanExecuteSaveSecondProfileCommand(object obj)
		{
			return true;
		}

		private void Initialize(Func<int, string, IAlarmComponentProfileViewModel> profileCreator)
		{
			// Keys 0 to 3 carry profile indices 0 to 3, so for the first list a position equals
			// its index.
			firstProfiles = new Dictionary<int, IAlarmComponentProfileViewModel>
			{
				{
					0,
					profileCreator(0, Resources.MotionDetectorCamMotionDetectionProfile0)
				},
				{
					1,
					profileCreator(1, Resources.MotionDetectorCamMotionDetectionProfile1)
				},
				{
					2,
					profileCreator(2, Resources.MotionDetectorCamMotionDetectionProfile2)
				},
				{
					3,
					profileCreator(3, Resources.MotionDetectorCamMotionDetectionProfile3)
				}
			};
			FirstProfiles = firstProfiles.Values.ToArray();
			SelectedFirstProfile = FindProfilePosition(firstProfiles, ((IDetectorProfile1Aware)ChannelModel).DetectorProfile1);
			// Only indices 2 and 3 are offered, at positions 0 and 1. A DetectorProfile2 of 0 or 1
			// has no match and falls back to position 0, which is index 2.
			secondProfiles = new Dictionary<int, IAlarmComponentProfileViewModel>
			{
				{
					0,
					profileCreator(2, Resources.MotionDetectorCamCameraDetectionProfile2)
				},
				{
					1,
					profileCreator(3, Resources.MotionDetectorCamCameraDetectionProfile3)
				}
			};
			SecondProfiles = secondProfiles.Values.ToArray();
			SelectedSecondProfile = FindProfilePosition(secondProfiles, ((IDetectorProfile2Aware)ChannelModel).DetectorProfile2);
			// Casts the service's SystemSettings to the alarm settings model; a settings object of
			// another type would make the cast throw.
			IAlarmSystemSettingsModel alarmSystemSettingsModel = (IAlarmSystemSettingsModel)alarmSystemSettingsService.SystemSettings;
			VdsConformityActive = alarmSystemSettingsModel.VdsConformity;
		}
	}
}
