/*
 * Declares a Prism event that reuses OpenProjectEventArgs as its payload.
 */
namespace Selsatia.Sollemex.Universal.Infrastructure
{
	using Prism.Events;

	public class OpenedProjectEvent : PubSubEvent<OpenProjectEventArgs>, IPubSubEvent<OpenProjectEventArgs>
	{
	}
}
