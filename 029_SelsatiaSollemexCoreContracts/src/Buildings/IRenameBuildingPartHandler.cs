/*
 * Validates and saves one new name for any number of building parts passed as params.
 */
namespace Selsatia.Sollemex.Core.Contracts.Buildings
{
	public interface IRenameBuildingPartHandler
	{
		void ValidateName(string name, params ILocationModel[] buildingParts);
		void SaveName(string name, params ILocationModel[] buildingParts);
	}
}
