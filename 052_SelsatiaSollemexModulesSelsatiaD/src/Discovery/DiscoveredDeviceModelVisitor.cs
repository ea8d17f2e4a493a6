/*
 * Treats a discovered device as healthy only when HealthStates is present and every entry keyed
 * "Maintenance" or "10" is true. If there are no such entries, the device counts as healthy, while
 * a null map counts as unhealthy.
 */
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Discovery;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Discovery
{
    public static class DiscoveredDeviceModelVisitor
    {
        public static bool IsDeviceHealthy(this IDiscoveredDeviceModel model)
        {
            if (model.HealthStates != null)
            {
                return
                    model.HealthStates.Where(hs => hs.Key.Equals("Maintenance") || hs.Key.Equals("10")).All(hs => hs.Value);
            }

            return false;
        }
    }
}
