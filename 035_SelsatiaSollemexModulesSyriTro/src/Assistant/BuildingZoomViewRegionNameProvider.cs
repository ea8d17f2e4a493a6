/*
 * Supplies region names for the building zoom view, switching between assistant regions and the
 * normal container regions depending on whether the assistant is running.
 */
namespace Selsatia.Sollemex.Modules.SyriTro.Assistant
{
  using System;
  using Selsatia.Sollemex.Core.Contracts.Assistant;
  using Selsatia.Sollemex.Core.Contracts;
  using Selsatia.Sollemex.Core.Contracts.Buildings;
  using Steps.ComponentAndConsumerConfiguration;
  using Selsatia.Sollemex.Universal.Infrastructure;

  internal class BuildingZoomViewRegionNameProvider : IBuildingZoomViewRegionNameProvider
  {
    private readonly IObvobexMode obvobexMode;
    private readonly IAssistant assistant;
    private readonly Lazy<IBuildingZoomViewModel> buildingZoomViewModel;
    public BuildingZoomViewRegionNameProvider(IObvobexMode obvobexMode,
                                              IAssistant assistant,
                                              Lazy<IBuildingZoomViewModel> buildingZoomViewModel)
    {
      this.obvobexMode = obvobexMode;
      this.assistant = assistant;
      this.buildingZoomViewModel = buildingZoomViewModel;
    }

    public string GetBuildingSidebarRegionName()
    {
      if (!this.obvobexMode.AssistantRunning)
        return "KnxContainerSideBarRegion";
      // Only a current step of type IAssistantConfigurationStep gets the component details region;
      // any other step, or no step, gets the scene region. This is the reverse default of the
      // sidebar decorator's name-based check.
      return this.assistant.CurrentStep is IAssistantConfigurationStep ? "AssistantConfigureComponentsAndConsumerDetails" : "AssistantSceneConfigurationDetails";
    }

    public string GetHeaderRegionName()
    {
      return this.obvobexMode.AssistantRunning
        ? AssistantNames.Views.AssistantDeviceDetailsHeaderView
        : "FinalNavigationStepItemHeaderView";
    }

    public string GetInnerRegionName()
    {
      // Returns whatever region name the incarnator last stored on the building zoom view model,
      // resolving the lazy view model on first call.
      return this.buildingZoomViewModel.Value.ContainingRegionName;
    }
  }
}
