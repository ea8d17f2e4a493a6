/*
 * Produces the navigation requests needed to reach a building's root or a chosen target. Requests
 * to a target can go through an optional room id or include the root. Every method accepts an
 * optional navigation source string that defaults to null.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;

namespace Selsatia.Sollemex.Core.Contracts.Buildings
{
	public interface IBuildingStructureExtractor
	{
		IEnumerable<INavigationRequest> GetNavigationRequestToBuildingRoot(string navigationSource = null);

		IEnumerable<INavigationRequest> GetNavigationRequestsToTarget(IIdObject selectedTarget, IIdObject roomId = null, string navigationSource = null);
		IEnumerable<INavigationRequest> GetNavigationRequestsToTargetWithRoot(IIdObject targetId, string navigationSource = null);
	}
}
