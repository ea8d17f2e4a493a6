/*
 * Exposes a single flag telling whether components should be shown.
 */
namespace Selsatia.Sollemex.Core.Contracts.Assistant
{
	public interface IComponentAware
	{
		bool ShowComponents { get; }
	}
}
