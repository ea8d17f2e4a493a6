/*
 * Shows either the building zoom view sidebar or a hint instead.
 */
namespace Selsatia.Sollemex.Core.Contracts.Buildings
{
	public interface IBuildingZoomViewSideBarService
	{
		void ShowSidebarOrHint();
	}
}
