/*
 * Service object for a device shown as a tile. It holds the device's identifiers, names, type,
 * tile size, and available memory and flash.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Sollemex.LogicModule.Editor.Contracts.Public
{
    public interface IDeviceTileModel : IServiceObject
    {
        string DeviceId { get; set; }
        int TileSize { get; set; }
        double AvailableMemory { get; set; }
        string Name { get; set; }
        string LogicalName { get; set; }
        string SmartIndex { get; set; }
        double AvailableFlash { get; set; }
        string Type { get; set; }
    }
}
