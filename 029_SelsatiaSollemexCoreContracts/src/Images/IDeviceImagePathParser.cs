/*
 * Returns the known device images as an array.
 */
namespace Selsatia.Sollemex.Core.Contracts.Images
{
    public interface IDeviceImagePathParser
    {
        DeviceImage[] GetDeviceImages();
    }
}
