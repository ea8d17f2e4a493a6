/*
 * Logic constraint exposing RAM and flash figures as double values.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IDeviceConstraintLogic
    {
        double Ram { get; }

        double Flash { get; }
    }
}
