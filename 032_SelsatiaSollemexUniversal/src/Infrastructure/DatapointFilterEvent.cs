/*
 * Declares a Prism event whose payload is the base SelsatiaEventArgs.
 */
namespace Selsatia.Sollemex.Universal.Infrastructure
{
	using Prism.Events;

	public class DatapointFilterEvent : PubSubEvent<SelsatiaEventArgs>
	{
	}
}
