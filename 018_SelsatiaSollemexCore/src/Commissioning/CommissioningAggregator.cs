/*
 * Starts downloads for a batch of commissioning item view models through the commissioning
 * service, gives each returned process to the view model whose device model matches its key, and
 * then waits for every started worker. Cancellation is passed to the service for each item, and
 * the call waits until all cancel calls have completed.
 */
namespace Selsatia.Sollemex.Core.Commissioning
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Collections.Generic;
    using System.Diagnostics;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Commissioning;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Universal.Http;

    public class CommissioningAggregator : ICommissioningAggregator
    {
        private readonly ICommissioningService service;

        public CommissioningAggregator(ICommissioningService service)
        {
            this.service = service;
        }

        public async Task DownloadAsync(IEnumerable<ICommissioningItemViewModel> items)
        {
            // The input is read once into a list, so one sequence serves both the service call and
            // the matching of processes back to view models.
            var vms = items.ToList();

            // ConfigureAwait(true) resumes on the captured context, so the Process setters and the
            // change notifications they raise run there.
            var result = await this.service.DownloadAsync(vms.Select(x => x.Model)).ConfigureAwait(true);

            //extract download process from result and set it to viewmodels
            this.SetDownloadProcessToViewModels(vms, result);

            // Null workers are filtered out because Task.WhenAll throws on null elements; if any
            // worker faults, awaiting WhenAll rethrows its exception.
            await Task.WhenAll(result
                .Select(entry => entry.Value.Worker)
                .Where(t => t != null)
                .ToArray());            
        }
        

        public async Task CancelAsync(IEnumerable<ICommissioningItemViewModel> items)
        {
            await Task.WhenAll(items.Select(vm => new Tuple<Task, ICommissioningItemViewModel>(this.service.CancelAsync(vm.Model), vm))
                .Select(t => t.Item1)
                .ToArray());
        }

        private void SetDownloadProcessToViewModels(
            List<ICommissioningItemViewModel> itemList,
            IEnumerable<KeyValuePair<IPhysicalDeviceModel, ICommissioningProcess>> result)
        {
            foreach (var entry in result)
            {
                // SingleOrDefault throws if two view models hold equal models; a result with no
                // matching view model is ignored.
                var vm = itemList.SingleOrDefault(item => item.Model.Equals(entry.Key));
                if (vm != null)
                {
                    vm.Process = entry.Value;
                }
            }
        }
    }
}
