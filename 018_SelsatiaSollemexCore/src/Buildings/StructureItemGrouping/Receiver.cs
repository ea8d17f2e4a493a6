/*
 * Keeps a structure item's highlight in step with group highlight requests published on the event
 * aggregator. The constructor subscribes and captures the id only when the item is also an
 * IViewModel. When that view model supports a weak-event listener collection, it also hands a
 * small adapter to that collection.
 */
namespace Selsatia.Sollemex.Core.Buildings.StructureItemGrouping
{
	using System;
	using System.Windows;
	using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
	using Selsatia.Sollemex.Core.Contracts;
	using Selsatia.Sollemex.Core.Contracts.Buildings;
	using Selsatia.Sollemex.Universal.Collections;
	using Selsatia.Sollemex.Universal.Interfaces.Helper;
	using Selsatia.Sollemex.Universal.Logging;
	using log4net;
	using Prism.Events;

	internal class Receiver : IAttachIsSelectedReceiver
	{
		private readonly IStructureItem structureItem;
		private readonly IEventAggregator aggregator;
		private IIdObject id;

		public Receiver(IStructureItem viewModel, IEventAggregator eventAggregator)
		{
			this.structureItem = viewModel;
			this.aggregator = eventAggregator;
			this.RegisterSubscription(viewModel as IViewModel);
		}

		private void RegisterSubscription(IViewModel viewModel)
		{
			if (viewModel == null)
			{
				return;
			}

			this.id = viewModel.Id;
			this.aggregator.GetEvent<RequestHighGroupMembers>().Subscribe(this.OnHighlightRequest);
			this.AddMeToTargetViewModel(viewModel);
		}

		private void OnHighlightRequest(HighlightGroupMembersEventArgs args)
		{
			// Every request sets the flag, so an item that is not listed is switched off. With no
			// id captured, the item is never highlighted.
			bool containsId = this.id != null && args.Contains(this.id);

			this.structureItem.IsHighlighted = containsId;
		}

		private void AddMeToTargetViewModel(IViewModel viewModel) => new WeakEventListenerAdapter(this).RegisterTo(viewModel);

		/// <summary>
		/// The adapter ignores every weak event and only logs a warning on disposal. Its one piece
		/// of state is a strong reference to the receiver. Prism's default Subscribe keeps only a
		/// weak reference to the handler, so the host holding this adapter can keep the receiver
		/// alive.
		/// </summary>
		private class WeakEventListenerAdapter : IWeakEventListener, IDisposable
		{
			private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(WeakEventListenerAdapter));
			private readonly IAttachIsSelectedReceiver weakReceiver;

			public WeakEventListenerAdapter(IAttachIsSelectedReceiver receiver) => this.weakReceiver = receiver;

			public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e) => true;

			public void Dispose() => Log.Warn("RequestHighGroupMembers handler was disposed.");

			public void RegisterTo(IViewModel host)
			{
				if (!(host is IWeakEventListenerHost source))
				{
					return;
				}

				source.WeakEventListenerCollection.Add(this);
			}
		}
	}
}
