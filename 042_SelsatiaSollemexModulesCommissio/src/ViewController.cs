/*
 * Sends the app to the commissioning container view when ShowCommissioningContainer is called. The
 * navigation performer is injected and stored, and each call makes one navigation request for the
 * view "CommissioningContainerView" in the "MiddleRegion" region.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;


namespace Selsatia.Sollemex.Modules.Commissioning
{
    public class ViewController : IViewController
    {
        private readonly INavigationRequestPerformer navigationRequestPerformer;

        public ViewController(IRegionResetter regionResetter, INavigationRequestPerformer navigationRequestPerformer)
        {
            this.navigationRequestPerformer = navigationRequestPerformer;
        }

        public void ShowCommissioningContainer()
        {
            // Casting null to the aliased IIdObject fixes its parameter type, so the compiler
            // knows which PerformNavigation overload to call.
            navigationRequestPerformer.PerformNavigation("CommissioningContainerView", "MiddleRegion", (IIdObject)null, false);
        }
    }
}
