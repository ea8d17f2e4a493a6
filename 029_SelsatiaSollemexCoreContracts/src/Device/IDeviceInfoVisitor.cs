/*
 * Declares a one-method contract that takes an IDeviceInfo and returns a bool.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IDeviceInfoVisitor
    {
        bool FetchProductInformation(IDeviceInfo instance);
    }
}
