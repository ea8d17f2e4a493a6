/*
 * Extends Prism's IRegionManager with two RequestNavigate overloads: one takes a region name and a
 * Uri, the other a request object.
 */
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Microsoft.Practices.Prism.Regions;

namespace Selsatia.Sollemex.Core.Interfaces.Navigation
{
    public interface IRegionManagerWrapper : IRegionManager
    {
        void RequestNavigate(string regionName, System.Uri source);
        void RequestNavigate(INavigationRequest navigationRequest);
    }
}
