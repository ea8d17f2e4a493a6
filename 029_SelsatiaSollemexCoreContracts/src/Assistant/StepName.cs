/*
 * Enumerates five step names; values are implicit, counting from zero in declaration order.
 */
namespace Selsatia.Sollemex.Core.Contracts.Assistant
{
	public enum StepName
	{
		Building,
		CentralDevice,
		ComponentAndConsumer,
		Configuration,
		User
	}
}
