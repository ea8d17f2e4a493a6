/*
 * Exposes the name of the region used for the building zoom view.
 */
namespace Selsatia.Sollemex.Core.Contracts.Assistant
{
	public interface IBuildingNavigationAware
	{
		string BuildingZoomViewRegionName { get; }
	}
}
