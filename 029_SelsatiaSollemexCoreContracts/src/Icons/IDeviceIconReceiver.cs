/*
 * Maps a device type string to an icon id or an icon resource.
 */
namespace Selsatia.Sollemex.Core.Contracts.Icons
{
    public interface IDeviceIconReceiver
    {
        string GetDeviceIconId(string deviceType);
        string GetDeviceIconResource(string deviceType);
    }
}
