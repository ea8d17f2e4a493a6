using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package
{
    /// <summary>
    /// The device package definitions of devices, components, sub-components and their channels
    /// (implemented by the SelsatiaDevice module's PackageService).
    /// </summary>
    public interface IPackageService
    {
        IPackageDeviceModel GetDevice(string packageId);

        IPackageComponentModel GetComponent(string packageId, string componentUrn);

        IPackageSubComponentModel GetSubComponent(string packageId, string componentTypeUrn, string subComponentTypeUrn);

        IPackageSubComponentModel GetSubComponent(ISubComponentModel subComponentModel, IRepository repo = null);

        IPackageComponentChannelRef GetSubComponentChannelRef(IChannelRefModel componentChannelRefModel, ISubComponentModel subComponent = null);

        IPackageComponentChannelRef GetComponentChannelRef(string packageId, IChannelRefModel componentChannelRefModel, IComponentModel component = null);

        IPackageComponentChannel GetComponentChannel(string packageId, IChannelModel componentChannelModel, IComponentModel component = null);

        IPackageSubComponentModel GetParentSubComponent(IRepository repo, IChannelModel channelOfSubComponent);

        IPackageFunctionChannelModel GetFunctionChannel(string packageId, string functionUrn, string channelUrn);

        TChannelType GetSubComponentChannel<TChannelType>(IPackageSubComponentModel packageComponentModel, string channelTypeUrn) where TChannelType : class;
    }
}
