/*
 * Declares two asynchronous actions, download and cancel, each taking a sequence of commissioning
 * item view models and returning a task.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Project.Hierarchy;

namespace Selsatia.Sollemex.Core.Commissioning
{
    public interface ICommissioningAggregator
    {
        Task DownloadAsync(IEnumerable<ICommissioningItemViewModel> items);

        Task CancelAsync(IEnumerable<ICommissioningItemViewModel> items);
    }
}
