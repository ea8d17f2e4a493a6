/*
 * Leaves the assistant by first navigating to the project. It then goes to the user tile view when
 * the persisted active step is the user step, and otherwise to the building zoom view at its
 * persisted location.
 */
namespace Selsatia.Sollemex.Modules.SyriTro.Assistant
{
  using Selsatia.Sollemex.Core.Contracts.Assistant;
  using Selsatia.Sollemex.Core.Contracts.Projects;

  using Prism.Commands;

  public class CloseAssistantService : ICloseAssistantService
  {
    private readonly IAssistantStateModelProvider assistantStateModelProvider;
    private readonly IProjectNavigation projectNavigation;
    private readonly IAssistantZoomLevel assistantZoomLevel;

    public CloseAssistantService(
      IAssistantStateModelProvider assistantStateModelProvider,
      IProjectNavigation projectNavigation,
      IAssistantZoomLevel assistantZoomLevel)
    {
      this.assistantStateModelProvider = assistantStateModelProvider;
      this.projectNavigation = projectNavigation;
      this.assistantZoomLevel = assistantZoomLevel;
    }

    public void Execute()
    {
      this.projectNavigation.ToProject();
      // A missing state object makes this comparison false and sends the call down the building
      // zoom branch.
      if (this.assistantStateModelProvider.GetAssistantStateProperties()?.ActiveStep ==
          StepName.User.ToString())
      {
        this.projectNavigation.ToUserTileView();
      }
      else
      {
        this.projectNavigation.ToBuildingZoomView();
        // The persisted location is restored only after the building zoom view has been shown.
        this.assistantZoomLevel.NavigateToPersistedLocation();
      }
    }
  }
}
