/*
 * Checks whether an object has leaf content and navigates to a named view for an id.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts
{
    public interface IBuildingZoomViewLeafNavigator
    {
        void Execute(string viewName, IIdObject id, bool withoutBreadCrumb);
        bool CanShowLeafContent(object obj);
    }
}
