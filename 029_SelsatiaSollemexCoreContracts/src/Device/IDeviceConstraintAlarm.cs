namespace Selsatia.Sollemex.Core.Contracts.Device
{
    /// <summary>
    /// Limits of the alarm area; it carries none yet.
    /// </summary>
    public interface IDeviceConstraintAlarm
    {
    }
}
