/*
 * Computes location ids for building zoom navigation: the zoom level to show for the next element,
 * and the location from which a search starts.
 */
namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps
{
  using System;
  using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
  using Selsatia.Sollemex.Core.Contracts.Buildings;

  public abstract class NextBuildingZoomTileHandlerBase
  {
    private readonly Lazy<IBuildingZoomViewCurrentLevelProvider> currentLevelProvider;
    private readonly Lazy<ILocationService> locationService;

    protected NextBuildingZoomTileHandlerBase(Lazy<IBuildingZoomViewCurrentLevelProvider> currentLevelProvider,
                                              Lazy<ILocationService> locationService)
    {
      this.currentLevelProvider = currentLevelProvider;
      this.locationService = locationService;
    }

    protected IIdObject GetDesiredZoomLevel(IServiceObject nextElement)
    {
      // Yields null when no location service Lazy was supplied.
      return this.locationService?.Value.GetLocationId(nextElement, 2);
    }

    protected IIdObject GetStartingLocation(IIdObject selectedItemId)
    {
      // Without a selection, the search starts at the level the building zoom view currently
      // shows.
      if (selectedItemId != null)
        return this.locationService?.Value.GetLocationId(selectedItemId, 1);
      else
        return this.currentLevelProvider?.Value.CurrentLevelId;
    }
  }
}
