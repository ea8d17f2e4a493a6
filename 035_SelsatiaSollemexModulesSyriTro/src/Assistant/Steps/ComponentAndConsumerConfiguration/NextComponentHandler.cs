/*
 * Moves the building zoom to the next component or device that still needs configuration, starting
 * from the last selected item. When the assistant's configuration step reports all components
 * configured and the device configured as well, it shows a hint dialog instead of searching.
 * Otherwise the next item comes from the next component provider, and the view zooms in with that
 * item selected. The configuration step is looked up lazily on first use, so the assistant's steps
 * only need to exist by the first Execute call.
 */
using System;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Assistant;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Resources;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentAndConsumerConfiguration
{
    /// <summary>
    /// Represents a handler to handle switching the next option in the configuration tasks of the configuration step
    /// </summary>
    public class NextComponentHandler : NextBuildingZoomTileHandlerBase, INextComponentHandler
    {
        private readonly Lazy<ISelectedTreeItemViewModelCollectionProvider> selectedItemProvider;
        private readonly Lazy<INextComponentProvider> nextComponentProvider;
        private readonly Lazy<IBuildingZoomViewModel> navigator;
        private readonly Func<IAssistantDialog> dialog;
        private readonly Lazy<IAssistantConfigurationStep> configurationStep;

        /// <summary>
        /// Initializes a new instance of the <see cref="NextComponentHandler" /> class.
        /// </summary>
        /// <param name="currentLevelProvider"></param>
        /// <param name="selectedItemProvider"></param>
        /// <param name="nextComponentProvider"></param>
        /// <param name="navigator"></param>
        /// <param name="locationService"></param>
        /// <param name="dialog"></param>
        /// <param name="assistant"></param>
        public NextComponentHandler(Lazy<IBuildingZoomViewCurrentLevelProvider> currentLevelProvider,
            Lazy<ISelectedTreeItemViewModelCollectionProvider> selectedItemProvider, Lazy<INextComponentProvider> nextComponentProvider,
            Lazy<IBuildingZoomViewModel> navigator, Lazy<ILocationService> locationService, Func<IAssistantDialog> dialog,
            Lazy<IAssistant> assistant)
            : base(currentLevelProvider, locationService)
        {
            this.selectedItemProvider = selectedItemProvider;
            this.nextComponentProvider = nextComponentProvider;
            this.navigator = navigator;
            this.dialog = dialog;
            // Single throws unless the assistant has exactly one configuration step; when no
            // assistant was given, the step is null.
            configurationStep = new Lazy<IAssistantConfigurationStep>(() => assistant?.Value.Steps.OfType<IAssistantConfigurationStep>().Single());
        }

        /// <summary>
        /// A missing step counts as not all configured, so Execute falls through to the search.
        /// </summary>
        private bool AllComponentsConfigured => configurationStep?.Value?.AllComponentsConfigured == true;

        /// <summary>
        /// Toggles the configuration task option
        /// </summary>
        public void Execute()
        {
            if (AllComponentsConfigured)
            {
                var step = configurationStep?.Value;
                // While the device is still unconfigured, the search runs anyway so that
                // navigation can reach the device even though every component is done.
                if (step != null && !step.DeviceNotConfigured)
                {
                    ShowNoMoreComponentsLeftHint();

                    return;
                }
            }

            // With nothing selected the item and its id are null, and the search starts without a
            // selected item.
            var selectedItem = selectedItemProvider?.Value.SelectedItems?.LastOrDefault();
            var startingLocation = GetStartingLocation(selectedItem?.Id);
            var next = nextComponentProvider?.Value.GetNext(startingLocation, selectedItem?.Id);
            var desiredZoomLevel = GetDesiredZoomLevel(next);

            // When the provider finds nothing, nothing happens: no hint is shown and the view does
            // not move.
            if (next != null)
            {
                navigator?.Value.ZoomInWithSelectedItem(desiredZoomLevel, next.Id, false);
            }
        }

        private void ShowNoMoreComponentsLeftHint()
        {
            // A new dialog is requested from the factory each time the hint is shown.
            dialog?.Invoke().Show(Resources.Resources.AssistantStepConfigurationNoComponentsLeftHeader, Resources.Resources.AssistantStepConfigurationNoComponentsLeftContent);
        }
    }
}
