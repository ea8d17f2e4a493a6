/*
 * Answers questions about a device package's definitions in two ways. It can ask the injected
 * resolver directly, by package id and type URNs. It can also start from a configuration model:
 * the base-class helpers walk the repository upward to the owning component, sub component or
 * physical device, and their type URNs or package id become the key for the resolver. Channel and
 * channel-reference lookups then search the resolved definition by URN and narrow the result with
 * an 'as' cast, so a match of another type yields null.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package
{
    public class PackageService : PackageServiceBase, IPackageService
    {
        private readonly IPackageDefinitionResolver packageDefinitionResolver;

        public PackageService( 
            IRepositoryFactory repositoryFactory,
            IPackageDefinitionResolver packageDefinitionResolver) 
            : base(repositoryFactory)
        {
            this.packageDefinitionResolver = packageDefinitionResolver;
        }

        public IPackageDeviceModel GetDevice(string packageId)
        {
          return packageDefinitionResolver.GetDevice(packageId);
        }

        public IPackageComponentModel GetComponent(string packageId, string componentUrn)
        {
            return packageDefinitionResolver.GetComponent(packageId, componentUrn);
        }

        public IPackageSubComponentModel GetSubComponent(string packageId, string componentTypeUrn, string subComponentTypeUrn)
        {
            return packageDefinitionResolver.GetSubComponent(packageId, componentTypeUrn, subComponentTypeUrn);
        }

        /// <summary>
        /// Chains three lookups. The parent component model supplies the component type URN. The
        /// parent physical device supplies a package id, which is passed through the resolver's
        /// device definition. The sub component's own TypeUrn completes the key. If no parent
        /// device or component is found, the null-conditional operators pass null ids or URNs on to
        /// the resolver instead of throwing.
        /// </summary>
        public IPackageSubComponentModel GetSubComponent(ISubComponentModel subComponentModel, IRepository repo = null)
        {
            var compModel = GetComponentParent<IComponentModel>(subComponentModel);
            var device = packageDefinitionResolver.GetDevice(FindParentDevice(subComponentModel)?.PackageId);
            return GetSubComponent(device?.PackageId, compModel?.TypeUrn, subComponentModel.TypeUrn);
        }

        public IPackageComponentChannelRef GetSubComponentChannelRef(IChannelRefModel componentChannelRefModel, ISubComponentModel subComponent = null)
        {
            // An explicitly passed sub component skips the repository lookup for the channel
            // reference's parent.
            var compModel = subComponent ?? GetComponentParent<ISubComponentModel>(componentChannelRefModel);

            var packageSubComponent = GetSubComponent(compModel);
            return packageSubComponent.GetChannelRefByReferenceUrn(componentChannelRefModel.ReferenceUrn) as IPackageComponentChannelRef;
        }

        public IPackageComponentChannelRef GetComponentChannelRef(string packageId,IChannelRefModel componentChannelRefModel, IComponentModel component = null)
        {
            var compModel = component ?? GetComponentParent<IComponentModel>(componentChannelRefModel);

            var packageSubComponent = GetComponent(packageId,compModel.TypeUrn);
            return packageSubComponent.GetChannelRefByReferenceUrn(componentChannelRefModel.ReferenceUrn) as IPackageComponentChannelRef;
        }

        public IPackageComponentChannel GetComponentChannel(string packageId,IChannelModel componentChannelModel, IComponentModel component = null)
        {
            var compModel = component ?? GetComponentParent<IComponentModel>(componentChannelModel);

            var packageComponent = GetComponent(packageId,compModel.TypeUrn);
            return packageComponent.GetChannel(componentChannelModel.TypeUrn) as IPackageComponentChannel;
        }

        /// <summary>
        /// The parent lookup runs on the caller's repository, which stays open and remains owned by
        /// the caller; the following GetSubComponent call opens and disposes repositories of its
        /// own.
        /// </summary>
        public IPackageSubComponentModel GetParentSubComponent(IRepository repo, IChannelModel channelOfSubComponent)
        {
            var packageSubComponent = GetParent<ISubComponentModel>(channelOfSubComponent, repo);
            return GetSubComponent(packageSubComponent);
        }

        /// <summary>
        /// Only casts the channel found by URN; a channel that is not a TChannelType comes back as
        /// null rather than throwing.
        /// </summary>
        public TChannelType GetSubComponentChannel<TChannelType>(IPackageSubComponentModel packageComponentModel, string channelTypeUrn) where TChannelType : class
        {
            return packageComponentModel.GetChannel(channelTypeUrn) as TChannelType;
        }

        public IPackageFunctionChannelModel GetFunctionChannel(string packageId, string functionUrn, string channelUrn)
        {
            return packageDefinitionResolver.GetFunctionChannel(packageId, functionUrn, channelUrn) as IPackageFunctionChannelModel;
        }
    }
}
