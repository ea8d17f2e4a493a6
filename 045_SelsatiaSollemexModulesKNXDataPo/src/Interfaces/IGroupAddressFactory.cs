/*
 * Builds view model collections of group addresses, either with no input or from a sequence of
 * service objects.
 */
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces
{
    public interface IGroupAddressFactory
    {
        IViewModelCollection<IGroupAddressViewModel> CreateGroupAddressViewModelCollection();

        /// <summary>
        /// The input is typed as plain service objects, so each item is taken as a group address
        /// model.
        /// </summary>
        IViewModelCollection<IGroupAddressViewModel> CreateGroupAddressViewModelCollection(IEnumerable<IServiceObject> groupAddressModels);
    }
}
