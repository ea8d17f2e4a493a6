/*
 * Single asynchronous pairing entry point, whose pair context defaults to
 * DevicePairContext.General.
 */
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IDevicePairService
    {
        Task<IResult> Execute(IPhysicalDeviceModel physicalDeviceModel, DevicePairContext pairContext = DevicePairContext.General);
    }
}
