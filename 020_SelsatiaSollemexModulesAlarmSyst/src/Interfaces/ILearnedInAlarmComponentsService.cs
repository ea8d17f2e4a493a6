namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    using System.Threading.Tasks;

    /// <summary>
    /// Reads which components are learned in on the control unit.
    /// </summary>
    internal interface ILearnedInAlarmComponentsService
    {
        /// <summary>
        /// Gets keyfobs and devices connected to control unit by deviceId.
        /// </summary>
        /// <param name="deviceId">SubDeviceId</param>
        /// <returns>HardwareId array.</returns>
        Task<string[]> GetHardwareIds(string deviceId);
    }
}
