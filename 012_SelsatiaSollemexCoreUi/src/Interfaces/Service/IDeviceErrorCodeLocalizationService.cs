/*
 * Turns a GDS response error into localized text; the device argument is optional and defaults to
 * null.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.Service
{
    public interface IDeviceErrorCodeLocalizationService
    {
        string Localize(IGdsResponseError gdsErrorCode, IDeviceInfo device = null);
    }
}
