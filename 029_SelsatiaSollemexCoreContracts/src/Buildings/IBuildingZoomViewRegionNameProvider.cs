/*
 * Supplies the region names for the header, inner area and building sidebar.
 */
namespace Selsatia.Sollemex.Core.Contracts.Buildings
{
	public interface IBuildingZoomViewRegionNameProvider
	{
		string GetHeaderRegionName();
		string GetInnerRegionName();
		string GetBuildingSidebarRegionName();
	}
}
