/*
 * Adapts an assistant view model to region navigation. On arrival it records its building zoom
 * region name in the navigation history and on the shared building zoom view model. It then either
 * runs the view model's own initial navigation or zooms in through the assistant zoom level. On
 * departure it saves the region name back to the history before the base handler runs.
 */
namespace Selsatia.Sollemex.Modules.SyriTro.Assistant
{
  using System;
  using Selsatia.Sollemex.Core.Contracts;
  using Selsatia.Sollemex.Core.Contracts.Assistant;
  using Selsatia.Sollemex.Core.Contracts.Navigation;
  using Steps;

  using Prism.Regions;

  internal class AssistantViewModelIncarnator<T> : ContextFreeViewModelIncarnator<T>, IAssistantViewModelIncarnator<T>
    where T : class, IBuildingNavigationAware
  {
    private readonly IBuildingZoomViewModel buildingZoomViewModel;
    private readonly INavigationHistory navigationHistory;
    private readonly IAssistantNavigationState navigationState;
    private readonly Lazy<IAssistantZoomLevel> navigator;

    public AssistantViewModelIncarnator(T viewModel,
                                        IBuildingZoomViewModel buildingZoomViewModel,
                                        INavigationHistory navigationHistory,
                                        IAssistantNavigationState navigationState,
                                        Lazy<IAssistantZoomLevel> navigator)
      : base(viewModel)
    {
      this.buildingZoomViewModel = buildingZoomViewModel;
      this.navigationHistory = navigationHistory;
      this.navigationState = navigationState;
      this.navigator = navigator;
    }

    public bool KeepAlive
    {
      get { return true; }
    }

    public override void OnNavigatedTo(NavigationContext navigationContext)
    {
      // The history learns the new region name before the base handler runs, and the base handler
      // runs before the containing region name is set on the shared view model.
      this.navigationHistory.SetNewRegionName(this.ViewModel.BuildingZoomViewRegionName);
      base.OnNavigatedTo(navigationContext);

      this.buildingZoomViewModel.ContainingRegionName = this.ViewModel.BuildingZoomViewRegionName;

      if (this.ViewModel is IInitialNavigation initialNavigationAware && initialNavigationAware.NeedsInitialNavigation())
      {
        // Navigate receives true unless the navigation state is still initializing.
        initialNavigationAware.Navigate(!this.navigationState.Initializing);
      }
      else
      {
        // The ?. guards only against a null Lazy; the zoom level itself is created on its first
        // use here.
        this.navigator?.Value.ZoomIn();
      }
    }

    public override void OnNavigatedFrom(NavigationContext navigationContext)
    {
      this.navigationHistory.SaveCurrentRegionName(this.ViewModel.BuildingZoomViewRegionName);
      base.OnNavigatedFrom(navigationContext);
    }
  }
}
