/*
 * Wraps another commissioning plug-in and adds progress state around its data generation: Value
 * goes to 0 and IsRunning is set before delegating, and both are reset when the inner task
 * finishes.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Progress;
using Selsatia.Sollemex.Modules.Commissioning.Contracts;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Modules.Commissioning.PlugIn
{
    public class CommissioningPlugInProgressDecorator : Progress, ICommissioningPlugIn
    {
        private readonly ICommissioningPlugIn decorated;

        public CommissioningPlugInProgressDecorator(ICommissioningPlugIn decorated)
        {
            this.decorated = decorated;
        }

        public Task<IDictionary<IDeviceModel, GenerationResult>> GenerateDataAsync(IEnumerable<IDeviceModel> devices)
        {
            Value = 0;
            IsRunning = true;
            // ContinueWith runs on success, fault or cancellation alike, so progress is always
            // reset. If the inner task faulted or was cancelled, t.Result then throws an
            // AggregateException, which faults the returned task.
            return this.decorated.GenerateDataAsync(devices).ContinueWith(t =>
            {
                this.Value = 100;
                this.IsRunning = false;
                return t.Result;
            });
            
        }
    }
}
