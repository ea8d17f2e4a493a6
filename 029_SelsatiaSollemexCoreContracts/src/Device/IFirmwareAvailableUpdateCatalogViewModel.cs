/*
 * Firmware catalog entry for an available update that declares its own IsSelectable flag.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IFirmwareAvailableUpdateCatalogViewModel : IFirmwareUpdateCatalogViewModel
    {
        bool IsSelectable { get; }
    }
}
