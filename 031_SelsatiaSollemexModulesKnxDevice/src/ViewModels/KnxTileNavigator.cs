/*
 * Decides where the KNX tile leads. It opens the assistant view when the assistant is supported
 * and active, and otherwise the building zoom view with KNX context and breadcrumb. Both targets
 * open in the MiddleRegion through the navigation request performer.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Assistant;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.NotTranslatedResources;
using Selsatia.Sollemex.Resources;

namespace Selsatia.Sollemex.Modules.KnxDevices.ViewModels
{
    internal class KnxTileNavigator : IKnxTileNavigator, IAssistantNavigator
    {
        private readonly INavigationRequestPerformer navigationRequestPerformer;
        private readonly IObvobexMode obvobexMode;

        public KnxTileNavigator(IObvobexMode obvobexMode,
                                INavigationRequestPerformer navigationRequestPerformer)
        {
            this.obvobexMode = obvobexMode;
            this.navigationRequestPerformer = navigationRequestPerformer;
        }

        public void Navigate()
        {
            // If the active flag cannot be read, it counts as false and the building view is
            // shown.
            if (!obvobexMode.AssistantIsSupported || !(obvobexMode?.AssistantActive ?? false))
            {
                NavigateToBuildingZoomView();
                return;
            }

            NavigateToAssistant();
        }

        public void NavigateToBuildingZoomView()
        {
            // These parameters set the target view's context and set the breadcrumb label to the
            // KNX devices tile name.
            var parameters = new Dictionary<string, string>
            {
                { "context", NavigationContextTags.GeneralBuildingsAndDevices },
                { "breadcrumbname", Selsatia.Sollemex.Resources.Resources.KnxDevicesTileName}
            };

            navigationRequestPerformer.PerformNavigationWithParameters("KnxContainer", "MiddleRegion", null, false, parameters);
        }

        public void NavigateToAssistant()
        {
            // Unlike the building view, no parameters are passed here and the last argument is
            // true.
            navigationRequestPerformer.PerformNavigation("AssistantContainerView", "MiddleRegion", null, true);
        }
    }
}
