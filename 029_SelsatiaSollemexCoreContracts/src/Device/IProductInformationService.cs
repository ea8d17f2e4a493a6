/*
 * Fetches product information for a given device info instance and returns no value.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IProductInformationService
    {
        void FetchProductInformation(IDeviceInfo instance);
    }
}
