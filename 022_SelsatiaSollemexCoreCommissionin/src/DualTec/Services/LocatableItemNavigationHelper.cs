/*
 * Navigates to an object in two steps. It first invokes the assistant navigator, then asks the
 * building zoom view model for the object's parent location and zooms into that location with the
 * object selected.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Commissioning.DualTec.Interfaces;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;

namespace Selsatia.Sollemex.Core.Commissioning.DualTec.Services
{
    internal class LocatableItemNavigationHelper : ILocatableItemNavigationHelper
    {
        private readonly IKnxTileNavigator assistantNavigator;
        private readonly IBuildingZoomViewModel navigator;

        public LocatableItemNavigationHelper(
            IKnxTileNavigator assistantNavigator,
            IBuildingZoomViewModel navigator)
        {
            this.assistantNavigator = assistantNavigator;
            this.navigator = navigator;
        }

        public void NavigateToItemWithAssistantSupport(IIdObject target)
        {
            assistantNavigator.Navigate();

            // search for location for item and navigate to it
            IIdObject parentLocation = navigator.GetParentLocationId(target);
            // Passes the parent location together with the target, so the zoom lands on the
            // containing location rather than on the object itself.
            navigator.ZoomInWithSelectedItem(parentLocation, target);
        }
    }
}
