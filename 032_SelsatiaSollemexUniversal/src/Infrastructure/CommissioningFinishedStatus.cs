/*
 * Declares two commissioning events. The first declares only the base args type as its payload, so
 * the status-carrying args travel as that base type. The second carries no payload.
 */
namespace Selsatia.Sollemex.Universal.Infrastructure
{
	using Prism.Events;

	public class CommissioningFinishedStatusEvent : PubSubEvent<SelsatiaEventArgs>
	{
	}

	public class CommissioningFinishedStatusEventArgs : SelsatiaEventArgs
	{
		public CommissioningFinishedStatusEventArgs(CommissioningStatus commissioningStatus)
		{
			this.CommissioningFinishedStatus = commissioningStatus;
		}

		public CommissioningStatus CommissioningFinishedStatus { get; }
	}

	public class CommissioningQueueEmptyEvent : PubSubEvent
	{
	}
}
