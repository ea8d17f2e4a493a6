/*
 * Lets the building zoom view sidebar be registered and later unregistered.
 */
namespace Selsatia.Sollemex.Core.Contracts.Buildings
{
	public interface IBuildingZoomViewSelectionObserver
	{
		void RegisterSidebar();
		void UnregisterSidebar();
	}
}
