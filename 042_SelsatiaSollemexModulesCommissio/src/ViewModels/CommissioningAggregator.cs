/*
 * Runs download and cancel requests for commissioning item view models through the service and
 * waits for them to finish. DownloadAsync turns the items into a list, sends their models to the
 * service on the thread pool, and gets back a process for each model. It gives each process to the
 * view model with an equal device, then waits for every worker that is not null. CancelAsync
 * starts one service cancel per item and waits for all of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selsatia.Sollemex.Modules.Commissioning.Contracts;
using Selsatia.Sollemex.Modules.Commissioning.Interfaces;

namespace Selsatia.Sollemex.Modules.Commissioning.ViewModels
{
    public class CommissioningAggregator : ICommissioningAggregator
    {
        private readonly ICommissioningService service;

        public CommissioningAggregator(ICommissioningService service)
        {
            this.service = service;
        }

        public async Task DownloadAsync(IEnumerable<ICommissioningItemViewModel> items)
        {
            // The items become a list so they are enumerated only once, and the same instances are
            // both sent to the service and matched afterwards.
            var vms = items.ToList();
            // With ConfigureAwait(true) the method resumes on the captured context before the view
            // models' Process is set.
            var dictionary = await Task.Run(() => service.DownloadAsync(vms.Select(vm => vm.Model))).ConfigureAwait(true);
            SetDownloadProcessToViewModels(vms, dictionary);

            // Processes whose Worker is null are left out, so they are never awaited.
            await Task.WhenAll(dictionary.Select(entry => entry.Value.Worker).Where(t => t != null).ToArray());
        }

        public async Task CancelAsync(IEnumerable<ICommissioningItemViewModel> items)
        {
            var taskVmTuple = CancelAsyncAndMap(items);

            await Task.WhenAll(taskVmTuple.Select(t => t.Item1).ToArray());
        }

        /// <summary>
        /// The sequence is lazy: no cancel starts until it is enumerated, and enumerating it twice
        /// would call the service twice per item.
        /// </summary>
        private IEnumerable<Tuple<Task, ICommissioningItemViewModel>> CancelAsyncAndMap(IEnumerable<ICommissioningItemViewModel> items)
        {
            var taskVmTuple = items.Select(vm =>
            {
                var task = service.CancelAsync(vm.Model);
                return new Tuple<Task, ICommissioningItemViewModel>(task, vm);
            });

            return taskVmTuple;
        }

        private void SetDownloadProcessToViewModels(List<ICommissioningItemViewModel> itemList, IEnumerable<KeyValuePair<ICommissioningItemModel, ICommissioningProcess>> result)
        {
            foreach (var entry in result)
            {
                // If two view models hold equal devices, SingleOrDefault throws. Entries with no
                // matching view model are ignored.
                var vm = itemList.SingleOrDefault(item => item.Model.Device.Equals(entry.Key.Device));
                if (vm != null)
                    vm.Process = entry.Value;
            }
        }
    }
}
