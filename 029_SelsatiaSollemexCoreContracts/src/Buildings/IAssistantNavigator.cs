/*
 * Single entry point for navigating to the assistant view.
 */
namespace Selsatia.Sollemex.Core.Contracts.Buildings
{
	public interface IAssistantNavigator
	{
		void NavigateToAssistant();
	}
}
