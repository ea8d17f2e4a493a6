/*
 * Declares an asynchronous export for one physical device that takes a caller-supplied output
 * stream, with progress and property-change notification inherited from IProgress and
 * INotifyPropertyChanged.
 */
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;

using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Project.Hierarchy;
using Selsatia.Sollemex.Universal.Interfaces.Progress;


namespace Selsatia.Sollemex.Core.Commissioning
{
    public interface IDownloadExportOperation:IProgress, INotifyPropertyChanged
    {
        Task ExecuteAsync(Stream containerOutputStream, IPhysicalDeviceModel device);

        /// <summary>
        /// This overload also takes a sequence of string-and-flag pairs named urls.
        /// </summary>
        Task ExecuteAsync(Stream containerOutputStream, IPhysicalDeviceModel device, System.Collections.Generic.IEnumerable<System.Tuple<string, bool>> urls);
    }
}
