/*
 * Read-only device description: MAC, firmware and hardware versions, and per-system health states.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface ISelsatiaDeviceDescription
    {
        string MacAddress { get; }
        string FirmwareVersion { get; }
        string HardwareVersion { get; }
        IHealthStates HealthStates { get; }
    }
}
