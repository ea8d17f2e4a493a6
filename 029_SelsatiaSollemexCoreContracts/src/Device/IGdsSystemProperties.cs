/*
 * Pairs a settable firmware version string with per-system health states.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IGdsSystemProperties
    {
        string FirmwareVersion { get; set; }
        IHealthStates HealthStates { get; }
    }
}
