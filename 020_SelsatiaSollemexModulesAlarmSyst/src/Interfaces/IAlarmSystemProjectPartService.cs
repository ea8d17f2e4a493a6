namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Device;

    /// <summary>
    /// The service interface for the alarm-system project part.
    /// </summary>
    public interface IAlarmSystemProjectPartService : IProjectPartService
    {
        /// <summary>
        /// Gets the sub device of this service.
        /// </summary>
        /// <returns>The sub device service.</returns>
        ISubDeviceModel GetSubDevice();
    }
}
