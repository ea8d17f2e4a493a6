/*
 * A group address view model collection built by the base class from models and a creator. It adds
 * a lookup by numeric address value and a lookup of every view model whose corresponding data
 * points include a given id.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.ViewModels.GaInformations
{
    public class GroupAddressInformationViewModelCollection : Core.Contracts.ViewModelCollection<IGroupAddressInformationModel, IGroupAddressInformationViewModel>, IGroupAddressInformationViewModelCollection
    {
        public GroupAddressInformationViewModelCollection(IEnumerable<IGroupAddressInformationModel> models,
            IViewModelCreator<IGroupAddressInformationModel, IGroupAddressInformationViewModel> viewModelCreator) : base(models, viewModelCreator)
        {
        }

        public IGroupAddressInformationViewModel GetByGroupAddressValue(ushort groupAddress)
        {
            // Linear scan. It returns null when no value matches, and the first in order when
            // several do.
            var gaVmSearchResult =
                this.FirstOrDefault(groupAddressInformationViewModel =>
                    groupAddressInformationViewModel.Value == groupAddress);
            return gaVmSearchResult;
        }

        public IEnumerable<IGroupAddressInformationViewModel> GetByGroupCorrespondingId(IIdObject id)
        {
            // This is an iterator, so the scan runs only when the result is enumerated, and it
            // reflects Items as they are at that moment.
            foreach (var item in Items)
            {
                if (item.CorrespondingDataPoints.Contains(id))
                    yield return item;
            }
        }
    }
}
