/*
 * Turns a device error response into a message: code 114 gets a fixed resource text, and other
 * errors pass their own text through.
 */
namespace Selsatia.Sollemex.Core.Ui.Service
{
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
    using Selsatia.Sollemex.Resources;

    /// <inheritdoc />
    public class DeviceErrorCodeLocalizationService : IDeviceErrorCodeLocalizationService
    {
        /// <inheritdoc />
        public string Localize(IGdsResponseError gdsErrorCode)
        {
            if (gdsErrorCode?.Code == 114)
            {
                return Resources.ConfigurationLocked;
            }

            // A null error, or an error without text, falls back to the device-not-available
            // message.
            return gdsErrorCode?.Text ?? Resources.DeviceNotAvailable;
        }
    }
}
