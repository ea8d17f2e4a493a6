/*
 * Backs a channelview selection control and its popup. On each open it does several things. It
 * creates the content once, and it sets the context's SlotChannelModel to the slot channel whose
 * Id is stored in the host's parameter. It also clears the filter text, republishes the context as
 * current and opens the popup. Finally it asks the content to scroll to its selection. When the
 * context's AutoClosePopup turns true, the popup closes and the flag is reset.
 */
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Mvvm;
using System;
using System.Linq;
using System.Windows.Input;

namespace Selsatia.Sollemex.Core.Ui.ChannelviewSelection
{
	public class ChannelviewSelectionControlViewModel : NotifyBindableBase, IChannelviewSelectionControlViewModel
	{
		private readonly IChannelviewSelectionContext channelviewSelectionContext;
		private readonly IChannelviewSelectionContextProvider channelviewSelectionContextProvider;
		private readonly IChannelviewSelectionControlFactory channelviewSelectionControlFactory;


		public ChannelviewSelectionControlViewModel(
			IChannelviewSelectionContext channelviewSelectionContext,
			IChannelviewSelectionContextProvider channelviewSelectionContextProvider,
			IChannelviewSelectionControlFactory channelviewSelectionControlFactory)
		{
			this.channelviewSelectionContext = channelviewSelectionContext;
			this.channelviewSelectionContextProvider = channelviewSelectionContextProvider;
			this.channelviewSelectionControlFactory = channelviewSelectionControlFactory;

			OpenConsumerSelectionCommand = new RelayCommand(param => OpenChannelviewSelectionPopup());

			// initAction false keeps the constructor from reacting to the starting value.
			PropertyObserverFactory
				.CreateStatic(channelviewSelectionContext, () => channelviewSelectionContext.AutoClosePopup, _ => AutoCloseChanged(), initAction: false)
				.Register(this);
			// Publishing here makes this context current as soon as the view model is built; the
			// provider also sets its FilterText to an empty string.
			channelviewSelectionContextProvider.SetContext(channelviewSelectionContext);
		}

		public IChannelviewSelectionContent ChannelviewSelectionContentControl
		{
			get { return Get<IChannelviewSelectionContent>(); }
			private set { Set(value); }
		}

		public bool IsChannelviewSelectionPopupOpen
		{
			get { return Get<bool>(); }
			set { Set(value); }
		}

		public ICommand OpenConsumerSelectionCommand { get; }

		public override void Dispose()
		{
			base.Dispose();

			channelviewSelectionContext.Dispose();
		}

		private void OpenChannelviewSelectionPopup()
		{
			if (ChannelviewSelectionContentControl == null)
			{
				ChannelviewSelectionContentControl = channelviewSelectionControlFactory.CreateChannelviewSelectionContent();
			}

			UpdateContextData();

			// Republishing on open makes this popup's context current even if a later-built
			// control replaced it.
			channelviewSelectionContextProvider.SetContext(channelviewSelectionContext);
			IsChannelviewSelectionPopupOpen = true;

			// Runs after the popup is marked open and the list is updated.
			UpdateScrollIntoView();
		}

		private void UpdateScrollIntoView()
		{
			(ChannelviewSelectionContentControl.DataContext as IChannelviewSelectionContentViewModel)?.UpdateScrollIntoView();
		}

		private void UpdateContextData()
		{
			SetCurrentSelectedSlotOperation();
			ResetFilterText();
		}

		private void ResetFilterText()
		{
			if (ChannelviewSelectionContentControl.DataContext is IChannelviewSelectionContentViewModel channelviewSelectionContentViewModel)
			{
				channelviewSelectionContentViewModel.FilterText = string.Empty;
			}
		}

		private IParameterModel GetOperationSettingsParameter()
		{
			// Reads the parameter set named by the slot definitions, then that set's entry for the
			// slot's ParameterKey; a missing set yields null.
			return ((IParameterSetsHostModel)channelviewSelectionContext.SlotHost)
				?.ParameterSetsModel[channelviewSelectionContext.SlotHost.SlotDefinitions.ParameterSetName]
				?[channelviewSelectionContext.SlotModel.ParameterKey];
		}

		private ISlotChannelModel GetActivatedOperation()
		{
			IParameterModel operationParameter = GetOperationSettingsParameter();

			if (operationParameter != null)
			{
				string parameterValue;
				if (operationParameter.TryGetValue(out parameterValue))
				{
					// Null when the value cannot be read or no slot channel has that Id;
					// SingleOrDefault throws if several share it.
					return channelviewSelectionContext.SlotModel.SlotChannels
						.SingleOrDefault(slotChannel => slotChannel.Id.Equals(parameterValue));
				}
			}

			return null;
		}

		private void SetCurrentSelectedSlotOperation()
		{
			ISlotChannelModel operation = GetActivatedOperation();

			// Skipping an unchanged value avoids the setter reopening a repository and rebuilding
			// the connectable list.
			if (channelviewSelectionContext.SlotChannelModel != operation)
			{
				channelviewSelectionContext.SlotChannelModel = operation;
			}
		}

		private void AutoCloseChanged()
		{
			if (channelviewSelectionContext.AutoClosePopup)
			{
				IsChannelviewSelectionPopupOpen = false;
				// Resetting lets the next true value close the popup again.
				channelviewSelectionContext.AutoClosePopup = false;
			}
		}
	}
}
