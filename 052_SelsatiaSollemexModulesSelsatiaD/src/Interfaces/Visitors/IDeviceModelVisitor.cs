/*
 * Visitor contract that is called once a device model has been created from a device info source.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Visitors
{
    using Selsatia.Sollemex.Core.Contracts.Device;

    public interface IDeviceModelVisitor
    {
        void AfterCreate(IDeviceModel model, IDeviceInfo source);
    }
}
