/*
 * Service over a location hierarchy held in a repository. It creates locations and names copies,
 * finds the entry point and children, and works out ordered neighbours for repositioning. It also
 * resolves the location that owns an object a chosen number of parent levels up, and lists
 * associated items. Creation and ordering methods take the IRepository explicitly, while the
 * single-argument GetChildren and the lookup overloads do not.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Contracts.Buildings
{
	using System.Collections.Generic;

	public interface ILocationService
	{
		void CreateLocation(ILocationModel modelTemplate, ILocationModel parent, IRepository repository);

		void SetEntityNameCopy(IServiceObject parent, ILocationModel copy, IRepository repository);
		ILocationModel GetEntryPoint(IRepository repository, IProjectModel projectModel);
		IEnumerable<ILocationModel> GetChildren(IRepository repository, ILocationModel locationEntryPoint);
		IEnumerable<ILocationModel> GetChildren(ILocationModel parent);

		IOrderedModel GetOrderedModel(IRepository repository, ILocationModel location, IOrderedModel baseModel);

		/// <summary>
		/// The successor is optional and defaults to null; GetSucessor mirrors this with an
		/// optional predecessor.
		/// </summary>
		IOrderedModel GetPredecessor(IRepository repository, ILocationModel location, IOrderedModel sucessor = null);

		IOrderedModel GetSucessor(IRepository repository, ILocationModel location, IOrderedModel predecessor = null);
		/// <summary>
		/// desiredParentLevel defaults to 1 here and in the next two lookup overloads.
		/// </summary>
		IIdObject GetLocationId(IServiceObject serviceObject, int desiredParentLevel = 1);
		ILocationModel GetLocation(IServiceObject serviceObject, int desiredParentLevel = 1);
		IIdObject GetLocationId(IIdObject id, int desiredParentLevel = 1);
		ILocationModel GetLocation(ILocationModel location);

		IEnumerable<IServiceObject> GetAssociatedItems(ILocationModel locationModel);
		/// <summary>
		/// Association type names are passed as params, so the method can be called with zero or
		/// more of them.
		/// </summary>
		IEnumerable<IServiceObject> GetAssociatedItems(ILocationModel locationModel, params QualifiedName[] associationTypes);
	}
}
