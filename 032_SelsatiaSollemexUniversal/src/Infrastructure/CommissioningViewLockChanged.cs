/*
 * Declares a payload-free Prism event that acts as a bare signal.
 */
using Prism.Events;

namespace Selsatia.Sollemex.Universal.Infrastructure
{
	public class CommissioningViewLockChanged : PubSubEvent
	{
	}
}
