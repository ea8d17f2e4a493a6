/*
 * Timer constraints: integer per-timer counts of output data points and of switch times.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IDeviceConstraintTimer
    {
        /// <summary>
        ///     Outputs 1 and 2
        /// </summary>
        int OutputDataPointsPerTimer { get; }

        int SwitchTimesPerTimer { get; }
    }
}
