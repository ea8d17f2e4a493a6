/*
 * Declares a Prism event carrying base SelsatiaEventArgs as its payload.
 */
namespace Selsatia.Sollemex.Universal.Infrastructure
{
	using Prism.Events;

	public class DatapointSelectionConfirmed : PubSubEvent<SelsatiaEventArgs>
	{
	}
}
