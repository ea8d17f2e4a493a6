/*
 * Fills a given collection of group address information view models asynchronously, and is told
 * when a data point's address changes.
 */
using System.Threading.Tasks;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces
{
    public interface IKnxGroupAddressInformationUsedByController
    {
        Task Load(IViewModelCollection<IGroupAddressInformationViewModel> knxGaInformationViewModelCollection);

        void DataPointAddressChanged(IKnxDataPointModel knxDataPoint);
    }
}
