using System;
using System.Linq;
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Interactivity.DialogHelper;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Types;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Mvvm;
using Prism.Interactivity.InteractionRequest;

namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel.Components
{
	using Resources = Selsatia.Sollemex.Resources.Resources;
	/// <summary>
	/// Sidebar for a wireless keypad that lets the door module be switched between None and
	/// BlockLock and saved.
	/// </summary>
	public class KeypadWirelessComponentSidebarViewModel : AlarmComponentSidebarViewModelBase<IAlarmComponentModel, IKeypadWirelessChannelModel>, IKeypadWirelessComponentSidebarViewModel
	{
		public ICommand SaveDoorModuleModeCommand { get; }
		public bool DoorModuleEnabled
		{
			get
			{
				return Get<bool>("DoorModuleEnabled");
			}
			private set
			{
				Set(value, "DoorModuleEnabled");
			}
		}

		/// <summary>
		/// Switching is allowed when the module is currently in BlockLock (turning it off),
		/// or when the first security area at the component's location has Inevitability set; with
		/// no area found this counts as false.
		/// </summary>
		private bool CanExecuteSaveDoorModuleModeCommand(object obj)
		{
			IObservableCollection<ISecurityAreaModel> observableCollection = ZoneService.GetAssociatedZonesByItsLocation<ISecurityAreaModel>(Model);
			bool inevitability = observableCollection?.FirstOrDefault()?.Inevitability ?? false;
			return ChannelModel.DoorModuleMode == DoorModuleModeType.BlockLock || inevitability;
		}

		private void ExecuteSaveDoorModuleModeCommand(object obj)
		{
			// The command acts as a toggle: when the module reads enabled it is set to None,
			// otherwise to BlockLock.
			ChannelModel.DoorModuleMode = (DoorModuleEnabled ? DoorModuleModeType.None : DoorModuleModeType.BlockLock);
			ChannelService.UpdateAndSaveChannel(ChannelModel, "ChangeLogUpdateDoorModuleMode", new LocalizationElement(ChannelModel.EntityName), new LocalizationElement(ChannelModel.DoorModuleMode.ToString()));
		}

		private void UpdateDoorModuleEnabled()
		{
			DoorModuleEnabled = ChannelModel.DoorModuleMode == DoorModuleModeType.BlockLock;
		}

		public KeypadWirelessComponentSidebarViewModel(IAlarmComponentModel model, IKeypadWirelessChannelModel channelModel, IAlarmComponentService alarmComponentService, IChannelService channelService, IZoneService zoneService, InteractionRequest<DialogConfirmation> dialogConfirmationInteractionRequest, IPropertyValidator nameValidator, ISetCategoryAndTypeService setCategoryAndTypeService, IAlarmComponentDefinitionMapper componentDefinitionMapper, IMultiBindingHistoryKeyHandler historyKeyHandler, Func<ICommand, Func<string>, Action, ICommandMessageDecorator> createCommandMessageDecorator)
			: base(model, channelModel, alarmComponentService, channelService, zoneService, dialogConfirmationInteractionRequest, nameValidator, setCategoryAndTypeService, componentDefinitionMapper, historyKeyHandler)
		{
			// The decorator pairs the command with the inevitability message and a callback that
			// re-raises DoorModuleEnabled, so a bound toggle can snap back to the model value.
			SaveDoorModuleModeCommand = createCommandMessageDecorator(new RelayCommand(ExecuteSaveDoorModuleModeCommand, CanExecuteSaveDoorModuleModeCommand), () => Resources.AlarmSystemInevitabilityDisabled, RaiseDoorModuleEnabledChanged);
			// Seeds DoorModuleEnabled before the observer is registered, since the observer only
			// reacts to later changes.
			UpdateDoorModuleEnabled();
			PropertyObserverFactory.CreateStatic(ChannelModel, () => ChannelModel.DoorModuleMode, delegate
			{
				UpdateDoorModuleEnabled();
			}).Register(this);
		}

		private void RaiseDoorModuleEnabledChanged()
		{
			// Raises the change without setting a value, so the view re-reads DoorModuleEnabled
			// from the model.
			this.RaisePropertyChanged(() => DoorModuleEnabled, base.RaisePropertyChanged);
		}
	}
}
