using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.Buildings
{
	/// <summary>
	/// Builder to create new location models.
	/// </summary>
	public interface ITypedElementTemplateFactory
	{
		/// <summary>
		/// Creates the specified new structure location.
		/// </summary>
		/// <param name="subType">Type of the location to create.</param>
		/// <param name="roomSubType">Type of the roomsubtype, only available if  <paramref name="subType" />is
		/// <see cref="TypedElementSubTypeEnum.Room" /></param>
		/// <param name="entityName">Name of the entity.</param>
		/// <param name="parentId">Parent of the new location.</param>
		/// <param name="smartIndex">Index of the location.</param>
		/// <param name="existingLogicalNames">Existing logical names on the same level.</param>
		/// <returns>Created location.</returns>
		ILocationModel Create(TypedElementSubTypeEnum subType, UiTypeEnum roomSubType, string entityName, IIdObject parentId, int smartIndex, params string[] existingLogicalNames);

		/// <summary>
		/// Creates the specified new building.
		/// </summary>
		/// <param name="entityName">Name of the building.</param>
		/// <param name="smartIndex">Smart index of the building.</param>
		/// <returns>Created location.</returns>
		ILocationModel CreateBuilding(string entityName, int smartIndex);
	}
}
