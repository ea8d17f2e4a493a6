/*
 * Stores building zoom state through a parameterless Set and returns it through Get.
 */
namespace Selsatia.Sollemex.Core.Contracts.Buildings
{
	public interface IBuildingZoomStateProvider
	{
		void Set();
		IBuildingZoomState Get();
	}
}
