/*
 * Builds channelview selection controls and their popup content from injected creator delegates. A
 * control is built in a chain. A context is obtained and bound to the slot host and slot through
 * SetContext. Then a control view model is built around that context, and the control is built
 * around the view model. The content takes no slot arguments and is built from a content view
 * model created on its own. ChannelviewSelectionControlViewModel calls
 * CreateChannelviewSelectionContent the first time its popup opens.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using System;

namespace Selsatia.Sollemex.Core.Ui.ChannelviewSelection
{
	public class ChannelviewSelectionControlFactory : IChannelviewSelectionControlFactory
	{
		/// <summary>
		/// Supplies the context; what instance it returns depends on the delegate the container
		/// injects.
		/// </summary>
		private readonly Func<IChannelviewSelectionContext> channelviewSelectionContextCreator;
		/// <summary>
		/// Wraps a bound context in a control view model.
		/// </summary>
		private readonly Func<IChannelviewSelectionContext, IChannelviewSelectionControlViewModel> channelviewSelectionControlViewModelCreator;
		/// <summary>
		/// Wraps a control view model in the visible control.
		/// </summary>
		private readonly Func<IChannelviewSelectionControlViewModel, IChannelviewSelectionControl> channelviewSelectionControlCreator;
		private readonly Func<IChannelviewSelectionContentViewModel> channelviewSelectionContentViewModelCreator;
		/// <summary>
		/// Wraps a content view model in the popup content.
		/// </summary>
		private readonly Func<IChannelviewSelectionContentViewModel, IChannelviewSelectionContent> channelviewSelectionContentCreator;

		public ChannelviewSelectionControlFactory(
			Func<IChannelviewSelectionContext> channelviewSelectionContextCreator,
			Func<IChannelviewSelectionContext, IChannelviewSelectionControlViewModel> channelviewSelectionControlViewModelCreator,
			Func<IChannelviewSelectionControlViewModel, IChannelviewSelectionControl> channelviewSelectionControlCreator,
			Func<IChannelviewSelectionContentViewModel> channelviewSelectionContentViewModelCreator,
			Func<IChannelviewSelectionContentViewModel, IChannelviewSelectionContent> channelviewSelectionContentCreator)
		{
			this.channelviewSelectionContextCreator = channelviewSelectionContextCreator;
			this.channelviewSelectionControlViewModelCreator = channelviewSelectionControlViewModelCreator;
			this.channelviewSelectionControlCreator = channelviewSelectionControlCreator;
			this.channelviewSelectionContentViewModelCreator = channelviewSelectionContentViewModelCreator;
			this.channelviewSelectionContentCreator = channelviewSelectionContentCreator;
		}

		public IChannelviewSelectionControl CreateChannelviewSelectionControl<TSlotHost>(TSlotHost slotHost, ISlotModelBase slotModel)
			where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject
		{
			// The context must be bound before the view model is created, since the view model's
			// constructor publishes it through the context provider.
			var channelviewSelectionContext = GetContextInstance(slotHost, slotModel);

			var channelviewSelectionControlViewModel = CreateControlViewModelInstance(channelviewSelectionContext);

			return CreateControlInstance(channelviewSelectionControlViewModel);
		}

		public IChannelviewSelectionContent CreateChannelviewSelectionContent()
		{
			return CreateContentInstance(GetContentViewModelInstance());
		}

		/// <summary>
		/// Binding resets the context's selected slot channel and its connectable list to null.
		/// </summary>
		private IChannelviewSelectionContext GetContextInstance<TSlotHost>(TSlotHost slotHost, ISlotModelBase slotModel)
			where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject
		{
			IChannelviewSelectionContext context = channelviewSelectionContextCreator();
			context.SetContext(slotHost, slotModel);

			return context;
		}

		private IChannelviewSelectionControlViewModel CreateControlViewModelInstance(IChannelviewSelectionContext channelviewSelectionContext)
		{
			return channelviewSelectionControlViewModelCreator(channelviewSelectionContext);
		}

		private IChannelviewSelectionControl CreateControlInstance(IChannelviewSelectionControlViewModel channelviewSelectionControlViewModel)
		{
			return channelviewSelectionControlCreator(channelviewSelectionControlViewModel);
		}

		private IChannelviewSelectionContentViewModel GetContentViewModelInstance()
		{
			return channelviewSelectionContentViewModelCreator();
		}

		private IChannelviewSelectionContent CreateContentInstance(IChannelviewSelectionContentViewModel channelviewSelectionContentViewModel)
		{
			return channelviewSelectionContentCreator(channelviewSelectionContentViewModel);
		}
	}
}
