namespace Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.Interfaces
{
    /// <summary>
    /// The device catalog in its role as the source of the catalog items' firmware; the firmware
    /// upload hands it to the device package adapter.
    /// </summary>
    public interface ICatalogItemFirmwareService
    {
    }
}
