/*
 * Selects whether a device feature license counts functions or data points.
 */
namespace Selsatia.Sollemex.Core.Contracts.Licensing
{
    public enum DeviceFeatureLicenseContextType
    {
        Functions,

        Datapoints
    }
}
