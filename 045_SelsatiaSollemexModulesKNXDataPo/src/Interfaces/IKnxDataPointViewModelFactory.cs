using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces
{
    /// <summary>
    /// Creates the view model of one KNX data point model.
    /// </summary>
    public interface IKnxDataPointViewModelFactory : IViewModelCreator<IKnxDataPointModel, IKnxDataPointViewModel>
    {
    }
}
