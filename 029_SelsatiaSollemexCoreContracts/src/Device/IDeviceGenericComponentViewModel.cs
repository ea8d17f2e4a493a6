/*
 * Generic component catalog entry that adds its package component model to the inherited component
 * members.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IDeviceGenericComponentViewModel : IDeviceComponentViewModel
    {
        IPackageComponentModel Model { get; }
    }
}
