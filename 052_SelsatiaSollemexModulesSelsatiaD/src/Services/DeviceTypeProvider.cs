/*
 * Treats a device type string as the SyriTro family when it starts with the SyriTroMainType
 * prefix.
 */
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Services;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Services
{
    /// <inheritdoc />
    public class DeviceTypeProvider : IDeviceTypeProvider
    {
        /// <inheritdoc />
        public bool IsSyriTro(string deviceType)
        {
            // A null deviceType throws here, and because no StringComparison is passed, the prefix
            // test uses culture-sensitive comparison.
            return deviceType.StartsWith(SyriTroMainType);
        }

        private const string SyriTroMainType = "GIOSRVKX";
    }
}
