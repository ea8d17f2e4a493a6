/*
 * Links and unlinks channels and components by creating or removing channel references, running
 * injected extra operations on the same repository, and saving each change with a change-log
 * entry. Every public method accepts the channel and the component in either argument order and
 * sorts them by runtime type first. A link is offered only where the component already declares a
 * channel ref whose reference URN equals the channel's type URN, and creating one also needs the
 * content restriction service's approval. The service also lists the components of the generic
 * device's sub device and resolves which channels a component uses and which components use a
 * channel.
 */
namespace Selsatia.Sollemex.Core.Ui.ComponentConnection.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Components;
    using Selsatia.Sollemex.Core.Contracts.ComponentConnection;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.Package;
    using Selsatia.Sollemex.Core.Contracts.Parameter;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Extensions;
    using Selsatia.Sollemex.Universal.Logging;

    using log4net;

    public class ComponentConnectionService : IComponentConnectionService
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ComponentConnectionService));

        /// <summary>
        /// Matched by exact string equality against parameter ids in GetBusAddressInfo.
        /// </summary>
        private static readonly string BusAddressParameterId = "component.BusAddress";

        private readonly IDevicesCollectionProvider devicesCollectionProvider;

        private readonly IComponentService componentService;

        private readonly IChannelRefService channelRefService;

        private readonly IParameterDependencyService parameterDependencyService;

        private readonly ILocalizationService localizationService;

        private readonly IComponentContentRestrictionService componentContentRestrictionService;

        private readonly IRepositoryFactory repositoryFactory;

        /// <summary>
        /// Extension operations run after a reference is created, inside the same repository and
        /// before SaveChanges; only those whose CanExecute returns true run.
        /// </summary>
        private readonly IEnumerable<IAdditionalCreateConnectionOperation> additionalCreateConnectionOperations;

        /// <summary>
        /// Counterpart of the create operations, run after a reference is removed.
        /// </summary>
        private readonly IEnumerable<IAdditionalDisconnectConnectionOperation> additionalDeleteConnectionOperations;

        public ComponentConnectionService(
            IDevicesCollectionProvider devicesCollectionProvider,
            IComponentService componentService,
            IChannelRefService channelRefService,
            IParameterDependencyService parameterDependencyService,
            ILocalizationService localizationService,
            IComponentContentRestrictionService componentContentRestrictionService,
            IRepositoryFactory repositoryFactory,
            IEnumerable<IAdditionalCreateConnectionOperation> additionalCreateConnectionOperations,
            IEnumerable<IAdditionalDisconnectConnectionOperation> additionalDeleteConnectionOperations)
        {
            this.devicesCollectionProvider = devicesCollectionProvider;
            this.componentService = componentService;
            this.channelRefService = channelRefService;
            this.parameterDependencyService = parameterDependencyService;
            this.localizationService = localizationService;
            this.componentContentRestrictionService = componentContentRestrictionService;
            this.repositoryFactory = repositoryFactory;
            this.additionalCreateConnectionOperations = additionalCreateConnectionOperations;
            this.additionalDeleteConnectionOperations = additionalDeleteConnectionOperations;
        }

        /// <summary>
        /// Yields null, not an empty collection, when no generic physical device or no sub device
        /// exists; the cause is only logged.
        /// </summary>
        public IObservableCollection<IComponentModel> GetAllComponents()
        {
            return this.GetAllComponentsInternal();
        }

        public IEnumerable<IChannelModel> GetConnectedChannelModels(IComponentModelBase model)
        {
            if (model == null)
            {
                return new IChannelModel[] { };
            }

            // Keeps enabled refs whose host condition holds, maps each to its associated channel,
            // and drops missing or disabled channels. If GetChannelRefs returns null, the
            // null-conditional skips the whole chain and the method returns null instead of an
            // empty list.
            return this.channelRefService.GetChannelRefs(model, null)?.Where(channelRef => channelRef.Enabled && this.parameterDependencyService.CheckHostCondition(model, channelRef))
                        .Select(channelRefModel => this.channelRefService.GetAssociatedChannel(channelRefModel, null))
                        .Where(assocChannelModel => assocChannelModel != null && assocChannelModel.Enabled).ToList();
        }

        /// <summary>
        /// Iterator: the repository is opened only when enumeration starts and disposed when it
        /// ends or the enumerator is disposed, so callers must enumerate before the channel data
        /// changes. No de-duplication is done, so a component with several matching enabled refs is
        /// yielded once per ref.
        /// </summary>
        public IEnumerable<IServiceObject> GetConnectedModels(IChannelModel channelModel)
        {
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                // Materialised up front so the ref list is fixed before the parent lookups run.
                var channelRefs = this.channelRefService.GetAssociatedChannelRefs(channelModel).Where(channelRef => channelRef.Enabled).ToList();

                foreach (var channelRef in channelRefs)
                {
                    var parentComponentModel = repository.GetParent<ISubComponentModel>(channelRef);
                    // The owning sub component wins when its host condition holds; if it is absent
                    // or fails, the ref's root component is tried instead, so each ref yields at
                    // most one model.
                    if (parentComponentModel != null && this.parameterDependencyService.CheckHostCondition(parentComponentModel, channelRef))
                    {
                        yield return parentComponentModel;
                    }
                    else
                    {
                        var rootComponent = repository.GetParent<IComponentModel>(channelRef);
                        if (rootComponent != null && this.parameterDependencyService.CheckHostCondition(rootComponent, channelRef))
                        {
                            yield return rootComponent;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The channel is taken from the source first, the component from the destination first, so
        /// (channel, component) and (component, channel) give the same result. Two channels, or two
        /// components, give false.
        /// </summary>
        public bool IsConnectable(IServiceObject sourceModel, IServiceObject destinationModel)
        {
            var channelModel = sourceModel as IChannelModel ?? destinationModel as IChannelModel;
            var componentModel = destinationModel as IComponentModelBase ?? sourceModel as IComponentModelBase;
            return channelModel != null && componentModel != null && this.IsConnectable(componentModel, channelModel);
        }

        /// <summary>
        /// Unlike IsConnectable, this asks whether a reference actually exists, not just whether
        /// one is declared for the channel's type.
        /// </summary>
        public bool IsConnected(IServiceObject sourceModel, IServiceObject destinationModel)
        {
            var channelModel = sourceModel as IChannelModel ?? destinationModel as IChannelModel;
            var componentModel = destinationModel as IComponentModelBase ?? sourceModel as IComponentModelBase;
            return channelModel != null && componentModel != null && this.channelRefService.IsReferenced(componentModel, channelModel);
        }

        /// <summary>
        ///     Connects or disconnects a channel and a component
        /// </summary>
        /// <param name="sourceModel">The source model (can be either a channel or a component model)</param>
        /// <param name="destinationModel">The destination model (can be either a channel or a component model)</param>
        /// <param name="activateReference">
        ///     <c>true</c> if the reference should be activated (channel<->component mapping is activated) 
        ///     <c>false</c> if reference should be deactivated.
        ///     </param>
        /// <param name="repo">(optional) an existing repository</param>
        /// <returns>
        ///     <c>true</c> if change of reference was done, 
        ///     <c>false</c> if reference is already activated or deactivated
        /// </returns>
        public bool ChangeReference(IServiceObject sourceModel, IServiceObject destinationModel, bool activateReference, IRepository repo)
        {
            // Activation returns false without touching the repository when a reference already
            // exists or when IsRestricted is false; IsRestricted returns true when the restriction
            // service allows the ref, so a refused ref ends here.
            if (activateReference)
            {
                // Check if channel is connected or if the channel can be added regarding the component restrictions
                if (this.IsConnected(sourceModel, destinationModel) || !this.IsRestricted(sourceModel, destinationModel))
                {
                    return false;
                }

                return this.Connect(sourceModel, destinationModel, repo);
            }

            // Deactivation only proceeds for an existing reference, so disconnecting twice returns
            // false the second time.
            if (!this.IsConnected(sourceModel, destinationModel))
            {
                return false;
            }

            return this.Disconnect(sourceModel, destinationModel, repo);
        }

        public string GetBusAddressInfo(IServiceObject model)
        {
            var componentModel = model as IComponentModelBase;
            if (!(model is IComponentModelBase))
            {
                return null;
            }

            // Yields the value string of the first parameter whose id equals the bus address id;
            // with no such parameter the default of SelectFirstOrDefault is returned.
            return componentModel.Parameters.Where(parameter => parameter.Id.Equals(BusAddressParameterId)).SelectFirstOrDefault(p => p.ValueString);
        }

        /// <summary>
        ///     Checks whether the reference matches given parameter dependency.
        /// </summary>
        /// <param name="refModel">The reference model.</param>
        /// <param name="channelRefModel">The channel reference object.</param>
        /// <param name="channelModel">The channel model.</param>
        /// <returns>true / false.</returns>
        public bool CheckChannelRefMatching(IComponentModelBase refModel, IChannelRefModel channelRefModel, IChannelModel channelModel)
        {
            // A type mismatch is rejected before any lookup, so the dependency check below only
            // runs for refs of the channel's type.
            if (!channelRefModel.ReferenceUrn.Equals(channelModel.TypeUrn))
            {
                return false;
            }

            // Dependencies come from the first ref of this type found on the component, not from
            // the channelRefModel argument.
            var channelRef = this.channelRefService.GetChannelRefsOfType(refModel, channelModel.TypeUrn, null).FirstOrDefault();
            var packageChannelRefModel = this.localizationService.GetPackageChannelRefModel(channelRef);
            // True when no package ref model exists or it has no dependencies (for example an
            // empty list makes Any() false, so "!= true" yields true); otherwise the host
            // condition decides.
            return packageChannelRefModel?.Dependencies?.Any() != true || this.parameterDependencyService.CheckHostCondition(refModel, packageChannelRefModel.Dependencies);
        }

        /// <summary>
        ///     Creates the reference between the channel and the component if it is allowed.
        /// </summary>
        /// <param name="sourceModel">
        ///     The source <see cref="IChannelModel" /> or <see cref="IComponentModelBase" />, At least one of
        ///     <paramref name="sourceModel" /> or <paramref name="destinationModel" /> must be a <see cref="IChannelModel" />, another one
        ///     a <see cref="IComponentModelBase" />Model
        /// </param>
        /// <param name="destinationModel">
        ///     The source <see cref="IChannelModel" /> or <see cref="IComponentModelBase" />, At least one of
        ///     <paramref name="sourceModel" /> or <paramref name="destinationModel" /> must be a <see cref="IChannelModel" />, another one
        ///     a <see cref="IComponentModelBase" />Model
        /// </param>
        /// <param name="repo"> The Sollemex repository</param>
        /// <returns> false if the connection is not allowed or already exists.</returns>
        private bool Connect(IServiceObject sourceModel, IServiceObject destinationModel, IRepository repo)
        {
            // Stays false when the arguments do not resolve to one channel and one component;
            // nothing is opened or saved then.
            var ok = false;
            var channelModel = sourceModel as IChannelModel ?? destinationModel as IChannelModel;
            var componentModel = destinationModel as IComponentModelBase ?? sourceModel as IComponentModelBase;

            if (channelModel != null && componentModel != null)
            {
                using (var repository = this.repositoryFactory.CreateRepository(repo))
                {
                    ok = this.Connect(channelModel, componentModel, repository);
                    // SaveChanges runs even when creation reported false. The log key depends on
                    // which argument was the channel, and the source name is passed first. Both
                    // models must implement INamedEntity, or the casts throw InvalidCastException.
                    repository.SaveChanges(sourceModel is IChannelModel ? "ChangeLogConnectedChannelToComponent" : "ChangeLogConnectedComponentToChannel", new LocalizationElement(((INamedEntity)sourceModel).EntityName), new LocalizationElement(((INamedEntity)destinationModel).EntityName));
                }
            }

            return ok;
        }

        private bool Connect(IChannelModel channel, IComponentModelBase component, IRepository repository)
        {
            // The result reflects only reference creation; the extension operations below run
            // whatever it returns.
            var ok = this.channelRefService.CreateReference(component, channel, repository);

            // ToArray evaluates every CanExecute before any Execute runs, so one operation's
            // changes cannot alter which others are selected.
            var operations = this.additionalCreateConnectionOperations.Where(op => op.CanExecute(channel, component, repository)).ToArray();
            foreach (var operation in operations)
            {
                operation.Execute(channel, component, repository);
            }

            return ok;
        }

        private bool Disconnect(IServiceObject sourceModel, IServiceObject destinationModel, IRepository repo)
        {
            // Mirrors the connect path: false when the roles cannot be resolved, in which case no
            // repository is opened.
            var ok = false;
            var channelModel = sourceModel as IChannelModel ?? destinationModel as IChannelModel;
            var destinationComponentModel = destinationModel as IComponentModelBase ?? sourceModel as IComponentModelBase;

            if (channelModel != null && destinationComponentModel != null)
            {
                using (var repository = this.repositoryFactory.CreateRepository(repo))
                {
                    // The inner overload takes the component first and the channel second, the
                    // reverse of the connect overload.
                    ok = this.Disconnect(destinationComponentModel, channelModel, repository);
                    // Saved regardless of the removal result; the same INamedEntity cast
                    // requirement applies as when connecting.
                    repository.SaveChanges(sourceModel is IChannelModel ? "ChangeLogDisconnectedChannelToComponent" : "ChangeLogDisconnectedComponentToChannel", new LocalizationElement(((INamedEntity)sourceModel).EntityName), new LocalizationElement(((INamedEntity)destinationModel).EntityName));
                }
            }

            return ok;
        }

        private bool Disconnect(IComponentModelBase destinationComponentModel, IChannelModel sourceChannelModel, IRepository repository)
        {
            // As with creation, the returned flag covers only the reference removal, not the
            // extension operations.
            var ok = this.channelRefService.RemoveReference(destinationComponentModel, sourceChannelModel, repository);

            // Selection is materialised before execution for the same reason as on connect.
            var operations = this.additionalDeleteConnectionOperations.Where(op => op.CanExecute(sourceChannelModel, destinationComponentModel, repository)).ToArray();
            foreach (var operation in operations)
            {
                operation.Execute(sourceChannelModel, destinationComponentModel, repository);
            }

            return ok;
        }

        private IObservableCollection<IComponentModel> GetAllComponentsInternal()
        {
            var physicalDeviceModel = this.GetPhysicalDevice();
            if (physicalDeviceModel != null)
            {
                // SingleOrDefault throws InvalidOperationException when there are several sub
                // devices, so the error below is only logged when there are none.
                var subDevice = this.devicesCollectionProvider.GetSubDevices<ISubDeviceModel>(physicalDeviceModel).SingleOrDefault();
                if (subDevice != null)
                {
                    // Components come only from this one sub device; components under other
                    // devices are never listed.
                    return this.componentService.GetComponents(subDevice);
                }

                Log.Error($"There is no single sub device beneath device '{physicalDeviceModel.EntityName}/{physicalDeviceModel.Id.Id}'.");
            }
            else
            {
                Log.Error("There is no matching physical device which supports generic components.");
            }

            return null;
        }

        private IPhysicalDeviceModel GetPhysicalDevice()
        {
            // Takes the first physical device whose system type is Generic; any further generic
            // devices are ignored.
            return this.devicesCollectionProvider.GetAllPhysicalDevices().FirstOrDefault(deviceModel => deviceModel.SystemType.Equals(SystemTypeEnum.Generic));
        }

        private bool IsConnectable(IComponentModelBase componentModel, IChannelModel channelModel)
        {
            // Declared-capability check: true when any of the component's channel refs names the
            // channel's type URN, whether or not a reference to this channel exists.
            return this.channelRefService.GetChannelRefs(componentModel, null)
                                 .Any(channelRef => channelRef.ReferenceUrn.Equals(channelModel.TypeUrn));
        }

        private bool IsRestricted(IServiceObject sourceModel, IServiceObject destinationModel)
        {
            var channelModel = sourceModel as IChannelModel ?? destinationModel as IChannelModel;
            var componentModel = destinationModel as IComponentModelBase ?? sourceModel as IComponentModelBase;
            // True only when both roles resolve and the restriction service reports RestrictionOk
            // for adding a ref of the channel's type URN; a missing channel or component gives
            // false.
            return componentModel != null && channelModel != null && this.componentContentRestrictionService.CanAddChannelRef(componentModel, channelModel.TypeUrn).RestrictionOk;
        }
    }
}
