/*
 * Turns an IGdsResponseError into a localized message string.
 */
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IDeviceErrorCodeLocalizationService
    {
        string Localize(IGdsResponseError gdsErrorCode);
    }
}
