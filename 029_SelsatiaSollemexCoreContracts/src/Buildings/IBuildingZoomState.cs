/*
 * Mutable pair of the selected item's id and the current level object.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts.Buildings
{
	public interface IBuildingZoomState
	{
		IIdObject Selected { get; set; }

		IServiceObject Level { get; set; }
	}
}
