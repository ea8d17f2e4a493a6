/*
 * Contract for an awaitable export of a device's data into a caller-supplied output stream,
 * observable through IProgress and property-change notifications; one overload also takes URI and
 * Boolean pairs.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Interfaces.Progress;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Modules.Commissioning.Interfaces
{
    public interface IDownloadExportOperation: IProgress, INotifyPropertyChanged
    {
        Task ExecuteAsync(Stream containerOutputStream, IDeviceModel device);

        Task ExecuteAsync(Stream containerOutputStream, IDeviceModel device, IEnumerable<Tuple<Uri, Boolean>> urls);
    }
}
