/*
 * Moves the building zoom view to the scene that follows the current tree selection. It takes the
 * last selected item, lets the base class derive a starting location from its id, and asks the
 * next-scene provider for the following scene. If one is found, it zooms to the level the base
 * class computes for it, with that scene selected. Dependencies are Lazy and so are resolved on
 * first use in Execute.
 */
using System;
using System.Linq;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Assistant;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.SceneConfiguration
{
  internal class NextSceneHandler : NextBuildingZoomTileHandlerBase, INextSceneHandler
  {
    private readonly Lazy<ISelectedTreeItemViewModelCollectionProvider> selectedItemProvider;
    private readonly Lazy<INextSceneProvider> nextSceneProvider;
    private readonly Lazy<IBuildingZoomViewModel> buildingZoomViewModel;

    public NextSceneHandler(
      Lazy<IBuildingZoomViewCurrentLevelProvider> currentLevelProvider,
      Lazy<ISelectedTreeItemViewModelCollectionProvider> selectedItemProvider,
      Lazy<INextSceneProvider> nextSceneProvider,
      Lazy<IRepositoryFactory> repositoryFactory, 
      Lazy<IBuildingZoomViewModel> buildingZoomViewModel,
      Lazy<ILocationService> locationService,
      Lazy<IAssistant> assistant)
      : base(currentLevelProvider, locationService)
    {
      this.selectedItemProvider = selectedItemProvider;
      this.nextSceneProvider = nextSceneProvider;
      this.buildingZoomViewModel = buildingZoomViewModel;
    }

    public void Execute()
    {
      // With several items selected, only the last one counts. With none selected, a null id is
      // passed on as both the location hint and the reference item.
      IViewModel selectedItem = selectedItemProvider?.Value.SelectedItems?.LastOrDefault();
      IIdObject startingLocation = GetStartingLocation(selectedItem?.Id);

      IServiceObject nextSceneModel = nextSceneProvider?.Value.GetNext(startingLocation, selectedItem?.Id);
      // A null result means there is no next scene, and the view is left unchanged.
      if (nextSceneModel != null)
      {
        IIdObject desiredZoomLevel = GetDesiredZoomLevel(nextSceneModel);

        buildingZoomViewModel?.Value.ZoomInWithSelectedItem(desiredZoomLevel, nextSceneModel.Id, false);
      }
    }
  }
}
