/*
 * Decides whether an element of a given sub type may be added under existing locations. The
 * locations are either passed in as models or looked up by id in a short-lived repository.
 */
namespace Selsatia.Sollemex.Core.Buildings
{
	using System.Linq;
	using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
	using Selsatia.Sollemex.Core.Buildings.Models;
	using Selsatia.Sollemex.Core.Contracts;
	using Selsatia.Sollemex.Core.Contracts.Buildings;
	using Selsatia.Sollemex.Core.Contracts.Validation;
	using Selsatia.Sollemex.Universal.Types;
	using ITypedElementBase = Selsatia.Sollemex.Core.Contracts.ITypedElementBase;

	public class LocationHierarchyService : ILocationHierarchyService
	{
		private readonly IRepositoryFactory repositoryFactory;

		public LocationHierarchyService(IRepositoryFactory repositoryFactory) => this.repositoryFactory = repositoryFactory;

		/// <summary>
		/// An empty item list gives true, even when isEndOfLocationTree is set. Otherwise a null
		/// item, the end-of-tree flag, or a sub type pairing rejected by LocationSubTypeChecker
		/// makes the result false at the first failing item.
		/// </summary>
		public bool CanAdd(IIdObject selfId, TypedElementSubTypeEnum subType, bool isEndOfLocationTree, params ILocationModel[] items)
		{
			if (items.Any())
			{
				foreach (ILocationModel item in items)
				{
					if (!CanAddBuildingType(item, subType, isEndOfLocationTree))
					{
						return false;
					}
				}
			}

			return true;
		}

		public bool CanAdd(IIdObject selfId, TypedElementSubTypeEnum subType, bool isEndOfLocationTree, params IIdObject[] ids)
		{
			using (IRepository repository = repositoryFactory.CreateRepository())
			{
				// Every id is loaded inside the using block, so the repository is still open while
				// the models are fetched and only closes after the check.
				return CanAdd(selfId, subType, isEndOfLocationTree, ids.Select(id => repository.GetById<ILocationModel>(id)).ToArray());
			}
		}

		private bool CanAddBuildingType(ITypedElementBase locationViewModel, TypedElementSubTypeEnum subType, bool isEndOfLocationTree)
			=> locationViewModel != null && !isEndOfLocationTree && LocationSubTypeChecker.IsValid(subType, locationViewModel.SubType);
	}
}
