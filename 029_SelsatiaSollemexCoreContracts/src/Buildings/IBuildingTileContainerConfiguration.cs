/*
 * Provides two sets of location view model templates, standard and advanced, for configuring a
 * building tile container.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Buildings.ViewModel;

namespace Selsatia.Sollemex.Core.Contracts.Buildings
{
	public interface IBuildingTileContainerConfiguration
	{
		IEnumerable<ILocationViewModelTemplate> StandardTemplates { get; }
		IEnumerable<ILocationViewModelTemplate> AdvancedTemplates { get; }
	}
}
