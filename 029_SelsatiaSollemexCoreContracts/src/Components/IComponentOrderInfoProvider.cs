using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Contracts.Components
{
    /// <summary>
    /// Gives the order information of a component, from its package definition or from the placed
    /// component.
    /// </summary>
    public interface IComponentOrderInfoProvider
    {
        IEnumerable<string> GetOrderInformation(IPackageComponentModelBase packageComponentModelBase);

        IEnumerable<string> GetOrderInformation(IComponentModelBase componentModelBase);

        string CreateOrderTemplate(IPackageComponentModelBase packageComponentModelBase);
    }
}
