/*
 * Declares a Prism event with plain SelsatiaEventArgs as its payload.
 */
namespace Selsatia.Sollemex.Universal.Infrastructure
{
	using Prism.Events;

	public class DatapointSelectionEvent : PubSubEvent<SelsatiaEventArgs>
	{
	}
}
