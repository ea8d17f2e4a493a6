/*
 * Applies a list of reposition requests to a named entity, given the smart indexes of the
 * neighbouring predecessor and successor that bound the new positions.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Interfaces;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.Buildings
{
	public interface IChangePositionHandler
	{
		void ApplyNewPositions(IList<IRepositionRequest> dragDropOperation, ISmartIndex getPredecessorSmartIndex, ISmartIndex getSucessorSmartIndex, INamedEntity entity);
	}
}
