/*
 * Navigation actions for a KNX tile, including opening the building zoom view.
 */
namespace Selsatia.Sollemex.Core.Contracts.Buildings
{
	public interface IKnxTileNavigator
	{
		void Navigate();
		void NavigateToBuildingZoomView();
	}
}
