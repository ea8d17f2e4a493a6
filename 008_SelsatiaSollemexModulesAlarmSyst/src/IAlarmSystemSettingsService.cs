/*
 * Extends the system settings service with one call that returns a sub-device model.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts
{
    using Core.Contracts;
    using Core.Contracts.Device;

    public interface IAlarmSystemSettingsService: ISystemSettingsService
    {
        #region Methods

        ISubDeviceModel GetSubDevice();

        #endregion
    }
}
