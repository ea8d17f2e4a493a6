/*
 * Device-stack constraint holding an integer count of data points per device.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IDeviceConstraintDeviceStack
    {
        int DataPointsPerDevice { get; }
    }
}
