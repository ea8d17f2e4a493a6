/*
 * Declares a Prism event whose payload type is base SelsatiaEventArgs.
 */
namespace Selsatia.Sollemex.Universal.Infrastructure
{
	using Prism.Events;

	public class DatapointSelectionExternalEvent : PubSubEvent<SelsatiaEventArgs>
	{
	}
}
