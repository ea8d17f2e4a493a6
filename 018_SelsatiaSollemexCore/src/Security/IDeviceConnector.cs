/*
 * Connects asynchronously to a device by id, optionally with its physical device model.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using System.Threading.Tasks;
namespace Selsatia.Sollemex.Core.Security
{
    internal interface IDeviceConnector
    {
        Task ConnectAsync(string deviceId);

        Task ConnectAsync(string deviceId, IPhysicalDeviceModel device);
    }
}
