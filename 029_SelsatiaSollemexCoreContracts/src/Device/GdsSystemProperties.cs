/*
 * Pairs a firmware version with health states and formats both for display.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public class GdsSystemProperties : IGdsSystemProperties
    {
        public GdsSystemProperties(string firmwareVersion, IHealthStates health)
        {
            FirmwareVersion = firmwareVersion;
            HealthStates = health;
        }

        public string FirmwareVersion { get; set; }

        public IHealthStates HealthStates { get; private set; }

        public override string ToString()
        {
            // HealthStates is dereferenced here, so it must not be null when ToString is called.
            return "GdsSystemProperties [" + FirmwareVersion + "," + HealthStates.ToString() + "]";
        }
    }
}
