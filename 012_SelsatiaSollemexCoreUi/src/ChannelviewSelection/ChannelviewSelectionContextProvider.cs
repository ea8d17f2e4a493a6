using Selsatia.Sollemex.Universal.Infrastructure;
using Prism.Events;
using Prism.Mvvm;
using System;

namespace Selsatia.Sollemex.Core.Ui.ChannelviewSelection
{
	/// <summary>
	/// The channelview selection context provider is used to access the current context from different ViewModels/Controls
	/// </summary>
	public class ChannelviewSelectionContextProvider : BindableBase, IChannelviewSelectionContextProvider
	{
		public ChannelviewSelectionContextProvider(IEventAggregator eventAggregator)
		{
			// The shared context is dropped when a project closes so no view keeps pointing at a
			// closed project's slot.
			eventAggregator.GetEvent<ClosedProjectEvent>()?.Subscribe(_ => CurrentContext = null);
		}

        public IChannelviewSelectionContext CurrentContext
        {
            get; private set;
        }

		/// <summary>
		/// Every call resets FilterText, to empty unless a value is given; context must not be
		/// null.
		/// </summary>
		public void SetContext(IChannelviewSelectionContext context, string filterText = "")
		{
			CurrentContext = context;
			CurrentContext.FilterText = filterText;
			// The setter is private and raises no notification, so the change is announced here.
			RaisePropertyChanged(nameof(CurrentContext));
		}

	}
}
