using System.Collections.Generic;
using System.Threading.Tasks;
using Selsatia.Sollemex.Modules.Commissioning.Contracts;

namespace Selsatia.Sollemex.Modules.Commissioning.Models.Controller
{
    /// <summary>
    /// Provides functions to download configuration
    /// </summary>
    public interface ICommissioningService
    {
        /// <summary>
        /// Requests commissioning for single device.
        /// </summary>
        /// <param name="deviceModel">Device's commissioning item.</param>
        /// <returns>Download process monitoring object.</returns>
        ICommissioningProcess DownloadAsync(ICommissioningItemModel deviceModel);

        /// <summary>
        /// Requests commissioning for a list of devices.
        /// </summary>
        /// <param name="devices">Commissioning list items</param>
        /// <returns>Download process monitoring object.</returns>
        IDictionary<ICommissioningItemModel, ICommissioningProcess> DownloadAsync(IEnumerable<ICommissioningItemModel> devices);

        /// <summary>
        /// Cancels an ongoing download process.
        /// </summary>
        /// <param name="model">Commissioning item</param>
        /// <returns>Abort process task.</returns>
        Task CancelAsync(ICommissioningItemModel model);

        /// <summary>
        /// Gets a dictionary containing processes currently handled by the service.
        /// </summary>
        /// <returns>A dictionary containing processes currently handled by the service.</returns>
        IDictionary<ICommissioningItemModel, ICommissioningProcess> GetProcesses();

        /// <summary>
        /// Gets a process for given commissioning item model.
        /// </summary>
        /// <param name="model">Commissioning item's model.</param>
        /// <returns>Download process or null, if the item is not part of any process.</returns>
        ICommissioningProcess GetProcess(ICommissioningItemModel model);
    }
}
