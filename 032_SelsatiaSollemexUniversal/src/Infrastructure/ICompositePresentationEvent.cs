namespace Selsatia.Sollemex.Universal.Infrastructure
{
	using System;
	using Microsoft.Practices.Prism.Events;

	/// <summary>
	/// Composite Event of type instances have to implement this interface.
	/// Composite events can unite multiple Composite Events, are used to 
	/// publish a payload of selsatia type with derivation support.
	/// </summary>
	public interface ICompositePresentationEvent<TPayload> where TPayload : SelsatiaEventArgs
	{
		/// <summary>
		/// Publish a payload to all subscribers.
		/// </summary>
		/// <param name="payload">Message to publish.</param>
		void Publish(TPayload payload);

		/// <summary>
		/// Subscribe to this event.
		/// </summary>
		/// <param name="action">Action to dispatch in case of a publish.</param>
		/// <param name="threadOption">Thread in which the delegate should be invoked on.</param>
		/// <param name="keepSubscriberReferenceAlive">When true the subscribers reference is kept alive.</param>
		/// <param name="filter">Predicate method in order to filter received events if appropriate.</param>
		/// <returns>Token to handle the subscription.</returns>
		SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter);
	}
}
