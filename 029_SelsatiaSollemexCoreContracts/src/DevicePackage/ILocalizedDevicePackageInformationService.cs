/*
 * Gives localized device information: interaction advice for a hint and device id, and an
 * asynchronously localized form of a Gds response error.
 */
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Contracts.DevicePackage
{
    public interface ILocalizedDevicePackageInformationService
    {
        IPackageDeviceInteractionHint GetAdvice(DeviceHintEnum deviceHint, string deviceId);
        Task<IGdsResponseError> GetLocalizedError(IGdsResponseError gdsResponseError, string deviceId);
    }
}
