/*
 * Turns text messages into Prism events through the event aggregator. Notify always publishes
 * SetInfoMessageEvent. NotifyFirmwareUpdateDialog publishes FirmwareUpdateMessageEvent while
 * FirmwareUpdateVisible is true, and otherwise SetInfoMessageEvent.
 */
namespace Selsatia.Sollemex.Universal.Infrastructure
{
	using Selsatia.Sollemex.Universal.Interfaces.Progress;
	using Prism.Events;

	public class AsyncResultNotifier : IAsyncResultNotifier
	{
		private readonly IEventAggregator eventAggregator;

		public AsyncResultNotifier(IEventAggregator eventAggregator)
		{
			this.eventAggregator = eventAggregator;
		}

		public bool FirmwareUpdateVisible { get; set; }

		public void Notify(string text, InfoMessageEventLevel isError)
		{
			this.eventAggregator.GetEvent<SetInfoMessageEvent>().Publish(new SetInfoMessageEventArgs(text, isError));
		}

		public void NotifyFirmwareUpdateDialog(string text, InfoMessageEventLevel isError)
		{
			if (FirmwareUpdateVisible)
			{
				this.Notify<FirmwareUpdateMessageEvent>(text, isError);
			}
			else
			{
				this.Notify<SetInfoMessageEvent>(text, isError);
			}
		}

		/// <summary>
		/// Both event types carry SetInfoMessageEventArgs, so one generic helper serves both. The
		/// new() constraint matches what the aggregator's GetEvent requires.
		/// </summary>
		private void Notify<T>(string text, InfoMessageEventLevel isError) where T : PubSubEvent<SetInfoMessageEventArgs>, new()
		{
			this.eventAggregator.GetEvent<T>().Publish(new SetInfoMessageEventArgs(text, isError));
		}
	}
}
