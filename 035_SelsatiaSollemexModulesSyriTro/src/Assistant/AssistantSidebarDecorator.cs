/*
 * Decides what the building zoom view's sidebar shows while the assistant is running. When the
 * current assistant step has a fitting single selection, the call is delegated to the wrapped
 * sidebar service. Otherwise the step's details region is cleared and the assistant hint view is
 * navigated into it. The component step accepts one selected component or device, and the scene
 * step accepts one selected channel-view function that the scene step reports as configurable.
 * When the assistant is not running, every call is passed straight through, and the current step
 * is read through the lazily resolved assistant on each check.
 */
namespace Selsatia.Sollemex.Modules.SyriTro.Assistant
{
  using System;
  using System.ComponentModel;
  using System.Linq;
  using Selsatia.Sollemex.Core.Contracts;
  using Selsatia.Sollemex.Core.Contracts.Assistant;
  using Selsatia.Sollemex.Core.Contracts.Buildings;
  using Selsatia.Sollemex.Core.Contracts.Channel;
  using Selsatia.Sollemex.Core.Contracts.Navigation;
  using Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentAndConsumerConfiguration;
  using Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.SceneConfiguration;
  using Selsatia.Sollemex.Universal.Extensions;
  using Selsatia.Sollemex.Universal.Infrastructure;
  using Selsatia.Sollemex.Universal.Types;

  internal class AssistantSidebarDecorator : IBuildingZoomViewSideBarService
  {
    private readonly IBuildingZoomViewSideBarService decorated;
    private static readonly TypeConverter Converter = TypeDescriptor.GetConverter(typeof(QualifiedName));
    private readonly IObvobexMode obvobexMode;
    private readonly IConfigurationItemData componentMetaData;
    private readonly Lazy<IAssistant> assistant;
    private readonly INavigationRequestPerformer navigator;
    private readonly IRegionResetter regionResetter;
    private readonly ISelectedTreeItemViewModelCollectionProvider selectedItemsProvider;

    public AssistantSidebarDecorator(
      IBuildingZoomViewSideBarService decorated,
      IObvobexMode obvobexMode,
      ISelectedTreeItemViewModelCollectionProvider selectedItemsProvider,
      INavigationRequestPerformer navigator,
      IConfigurationItemData componentMetaData,
      Lazy<IAssistant> assistant,
      IRegionResetter regionResetter)
    {
      // A decorated service of this same type is rejected at construction with an
      // ArgumentException.
      if (decorated is AssistantSidebarDecorator) throw new ArgumentException("should not decorate itself :-) this is a 'known' issue with autofac where resolving services as lazy may introduce that self-decorating bug.");
      this.decorated = decorated;
      this.obvobexMode = obvobexMode;
      this.selectedItemsProvider = selectedItemsProvider;
      this.navigator = navigator;
      this.componentMetaData = componentMetaData;
      this.assistant = assistant;
      this.regionResetter = regionResetter;
    }

    public void ShowSidebarOrHint()
    {
      if (this.obvobexMode.AssistantRunning)
      {
        if (this.IsValidComponentConfigurationTargetSelected() || this.IsValidSceneConfigurationTargetSelected())
        {
          this.decorated.ShowSidebarOrHint();
        }
        else
        {
          // Clearing comes before the hint navigation so that the region holds only the hint. With
          // no resetter the clear is skipped and the hint is navigated in over whatever is there.
          this.regionResetter?.ClearViews(this.GetSidebarRegionName());
          this.ShowSyriTroSideBarHint();
        }
      }
      else
        this.decorated.ShowSidebarOrHint();
    }

    private bool IsValidSceneConfigurationTargetSelected()
    {
      return this.IsSceneConfigurationStep() && this.IsSingleFunctionSelected();
    }

    private bool IsValidComponentConfigurationTargetSelected()
    {
      return this.IsComponentConfigurationStep() && (this.IsSingleSyriTroComponentSelected() || this.IsSingleDeviceSelected());
    }

    private bool IsComponentConfigurationStep()
    {
      // A missing current step gives a null name, which never equals the step name, so the check
      // is false. The first call here resolves the lazy assistant.
      return AssistantNames.Steps.Configuration.Equals(this.assistant.Value.CurrentStep?.Name);
    }

    private bool IsSceneConfigurationStep()
    {
      return AssistantNames.Steps.SceneConfiguration.Equals(this.assistant.Value.CurrentStep?.Name);
    }

    private void ShowSyriTroSideBarHint()
    {
      this.navigator.PerformNavigation(AssistantNames.Views.AssistantSidebarHint, this.GetSidebarRegionName());
    }

    private string GetSidebarRegionName()
    {
      // Any step other than scene configuration, including no step at all, maps to the component
      // details region.
      return this.IsSceneConfigurationStep()
        ? "AssistantSceneConfigurationDetails"
        : "AssistantConfigureComponentsAndConsumerDetails";
    }

    private bool IsSingleSyriTroComponentSelected()
    {
      var selected = this.selectedItemsProvider.SingleOrNull()?.Id;
      return selected != null && this.componentMetaData.IsComponent(selected);
    }

    private bool IsSingleFunctionSelected()
    {
      // Like the other checks, several selected items count as no single item.
      return (this.selectedItemsProvider.SingleOrNull()?.Id.IsChildOf(QualifiedName.ChannelViews)??false) &&
             this.IsSceneFunctionSelected();
    }

    private bool IsSceneFunctionSelected()
    {
      // First() is reached only after IsSingleFunctionSelected has seen exactly one item, because
      // the && there short-circuits.
      return AssistantSceneConfigurationStep
        .IsConfigurable(this.selectedItemsProvider.First().GetModel<IFunctionModel>());
    }

    private bool IsSingleDeviceSelected()
    {
      // No single selected item gives null, which ?? turns into false.
      return this.selectedItemsProvider.SingleOrNull()?.Id.IsChildOf(QualifiedName.Devices)??false;
    }
  }
}
