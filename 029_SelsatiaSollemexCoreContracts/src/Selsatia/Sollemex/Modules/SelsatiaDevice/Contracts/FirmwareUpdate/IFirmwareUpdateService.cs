/*
 * Contract for a firmware update service that holds an observable collection of update items and
 * updates one item asynchronously.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.FirmwareUpdate
{
    using System.Threading.Tasks;

    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Universal.Collections;

    public interface IFirmwareUpdateService
    {
        SelsatiaObservableCollection<IFirmwareUpdateItemModel> Items { get; }

        Task UpdateAsync(IFirmwareUpdateItemModel model);
    }
}
