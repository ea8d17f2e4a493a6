/*
 * Declares a Prism event with base Selsatia arguments, also exposed as IPubSubEvent.
 */
namespace Selsatia.Sollemex.Universal.Infrastructure
{
	using Prism.Events;

	public class ClosedProjectEvent : PubSubEvent<SelsatiaEventArgs>, IPubSubEvent<SelsatiaEventArgs>
	{
	}
}
