/*
 * Exports data from the first service in the service collection and writes it into a given output
 * stream on a background task. Progress is reported through the inherited IsRunning and Value
 * properties. The shorter ExecuteAsync overload passes an empty URL list to the longer one.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Device.Collections;
using Selsatia.Sollemex.Core.Interfaces.Export;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Commissioning
{
    public class DownloadExportOperation : Selsatia.Sollemex.Core.Progress.Progress, IDownloadExportOperation
    {
        private readonly IDataExportService service;
        private readonly IServiceViewModelCollection serviceViewModelCollection;

        public DownloadExportOperation(IDataExportService service, IServiceViewModelCollection serviceViewModelCollection)
        {
            this.service = service;
            this.serviceViewModelCollection = serviceViewModelCollection;
        }

        public Task ExecuteAsync(Stream containerOutputStream, IPhysicalDeviceModel device)
        {
            return ExecuteAsync(containerOutputStream, device, new List<System.Tuple<string, bool>>());
        }

        public Task ExecuteAsync(Stream containerOutputStream, IPhysicalDeviceModel device, IEnumerable<System.Tuple<string, bool>> urls)
        {
            // The returned task is already started, so callers await it rather than start it.
            return new TaskFactory().StartNew(() =>
            {
                IsRunning = true;
                Value = 33;
                // First throws InvalidOperationException when the service collection is empty, and
                // that faults the returned task.
                Stream backup = service.Export(serviceViewModelCollection.First().Uri, urls);
                Value = 66;
                backup.CopyTo(containerOutputStream);
                Value = 100;
                IsRunning = false;
            });
        }
    }
}
