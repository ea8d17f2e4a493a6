using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Interfaces.Progress;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Modules.Commissioning.Models.Controller
{
    /// <summary>
    /// Changes the password of a device, reporting progress and raising property change
    /// notifications while it runs.
    /// </summary>
    public interface IChangeDevicePasswordOperation : IProgress, INotifyPropertyChanged
    {
        /// <summary>
        /// The execute async.
        /// </summary>
        /// <param name="deviceModel">The device model</param>
        /// <param name="cancellationToken">The cancellation token</param>
        Task ExecuteAsync(IDeviceModel deviceModel, CancellationToken cancellationToken);
    }
}
