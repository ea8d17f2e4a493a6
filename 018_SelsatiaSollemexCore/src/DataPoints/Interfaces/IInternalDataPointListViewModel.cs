/*
 * Declares what a data point list view model adds to the base list contract, and a separate
 * contract for handing a view model a new service object as context.
 */
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.DataPoints.Models;
using Selsatia.Sollemex.Core.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

namespace Selsatia.Sollemex.Core.DataPoints.Interfaces
{
    public interface IInternalDataPointListViewModel : IListViewModel
    {
        ICommand DeleteCommand { get; }

        void AddDataPoint(IDataPointModel newData);
        IInternalDataPointModel CreateNewModel();
        /// <summary>
        /// The argument is how many data points are about to be added, and the returned guard is
        /// built for that count.
        /// </summary>
        IDataPointCapabilityGuard CreateDataPointCapabilityGuard(int amountOfRequestedDataPointToAdd);

    }

    public interface IRefreshableViewModel
    {
        void SetNewContext(Universal.Interfaces.IServiceObject model);
    }
}
