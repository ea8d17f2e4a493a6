/*
 * Exposes the building zoom view's current level both as a service object and as an id.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts.Buildings
{
	public interface IBuildingZoomViewCurrentLevelProvider
	{
		IServiceObject CurrentLevel { get; }
		IIdObject CurrentLevelId { get; }
	}
}
