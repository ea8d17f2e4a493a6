/*
 * Duplicates a component within its sub device and attaches the copy to the target. Execute clones
 * the stored entity under a new id in the sub device's Components, gives it a unique logical name
 * and a copy entity name, and resets its BusAddress parameter. It stores the clone before copying
 * the sort association to copyTarget and the channel references, additional information and
 * generic sub components. Sub components that the device package describes as user interface are
 * also associated with copyTarget through a chain of smart indices. An added-component event is
 * then published, and the result holds the last smart index, the new entity and those sub
 * components.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Operations;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;
using Selsatia.Sollemex.Universal.Types;
using Prism.Events;

namespace Selsatia.Sollemex.Modules.DoorCommunication.Operations
{
    public class GenericComponentDuplicationOperation : IAssociationDuplicateOperation
    {
        /// <summary>
        /// The name of the parameter that the copy gets reset to its default, so the copy does not
        /// keep the source's value.
        /// </summary>
        public const string BusAddress = "BusAddress";

        private readonly IModelDuplicator duplicator;
        private readonly IAssociationDuplicationHandler associationHandler;
        private readonly IParentChildHandler parentChildHandler;
        private readonly IComponentService componentService;
        private readonly IAvailableDevicePackageCollection availableDevicePackageCollection;
        private readonly Prism.Events.IEventAggregator eventAggregator;

        public GenericComponentDuplicationOperation(
            IModelDuplicator duplicator,
            IAssociationDuplicationHandler associationHandler,
            IParentChildHandler parentChildHandler,
            IComponentService componentService,
            Prism.Events.IEventAggregator eventAggregator,
            IAvailableDevicePackageCollection availableDevicePackageCollection)
        {
            this.duplicator = duplicator;
            this.associationHandler = associationHandler;
            this.parentChildHandler = parentChildHandler;
            this.componentService = componentService;
            this.eventAggregator = eventAggregator;
            this.availableDevicePackageCollection = availableDevicePackageCollection;
        }


        
        public IDuplicationResult Execute(
            IServiceObject copyTarget,
            IServiceObject copyMe,
            IRepository repository,
            ISmartIndex predecessor)
        {
            // The new id, name uniqueness and the event's parent id all come from the sub device
            // that holds the source.
            var targetDevice = repository.GetParent<ISubDeviceModel>(copyMe);
            var entityModel = this.duplicator.Execute<IComponentModel>(
                GetEntity(copyMe, repository),
                IdObject.CreateNewId(targetDevice, QualifiedName.Components));

            this.componentService.SetUniqueLogicalName(entityModel, targetDevice, repository);
            this.componentService.SetEntityNameCopy(entityModel, targetDevice, repository);
            this.componentService.SetParameterToDefault(entityModel, BusAddress);

            // create the entity model in the repository manually as so far no other entity
            // shares the same id, because the id of the source entity has not been reused.
            // the cached entities can now load the new entity from the repository and
            // operate with it on request.
            repository.Create(entityModel);

            this.associationHandler.CopySortAssociation(
                entityModel,
                copyTarget,
                copyMe,
                QualifiedName.ComponentsAndDeviceAssociation,
                repository,
                predecessor);

            // Children are copied from copyMe to the new entity in this order; the generic sub
            // components must be copied before they are read back as the clone's children below.
            this.parentChildHandler.Execute(
                copyMe,
                entityModel,
                repository,
                QualifiedName.ChannelRefs);
            this.parentChildHandler.Execute(
                copyMe,
                entityModel,
                repository,
                QualifiedName.AdditionalInformation);
            this.parentChildHandler.Execute(
                copyMe,
                entityModel,
                repository,
                QualifiedName.GenericSubComponents);

            IList<IServiceObject> createdObjects = new List<IServiceObject> { entityModel };
            var subComponents = repository.GetChildCollection<ISubComponentModel>(entityModel, QualifiedName.GenericSubComponents);
            // Each user interface sub component is inserted at the current index, and a new
            // SmartIndex is then wrapped around the previous one, so they follow one another after
            // predecessor.
            ISmartIndex smartIndex = new SmartIndex(predecessor, null);

            // Lazy means the package lookup through the physical device's PackageId runs only if
            // the clone has at least one sub component.
            Lazy<IPackageDeviceModel> descriptor = new Lazy<IPackageDeviceModel>(() => availableDevicePackageCollection[repository.GetParent<IPhysicalDeviceModel>(copyMe).PackageId]);

            foreach (var subComponent in subComponents)
            {
                // The package descriptor is looked up by the parent's TypeUrn and the sub
                // component's TypeUrn; only sub components of the UserInterface type get their own
                // association with copyTarget and are reported as created.
                if (descriptor.Value.GetSubComponentByTypeUrn(entityModel.TypeUrn, subComponent.TypeUrn).Type == SubComponentType.UserInterface)
                {
                    repository.CreateAssociation(
                        copyTarget,
                        subComponent,
                        QualifiedName.ComponentsAndDeviceAssociation,
                        smartIndex);
                    smartIndex = new SmartIndex(smartIndex, null);
                    createdObjects.Add(subComponent);
                }
            }

            // The null-conditional calls skip publishing when no aggregator or event is available.
            eventAggregator?.GetEvent<ComponentChangedEvent.AddedComponentEvent>()
                                        ?.Publish(new ComponentChangedEvent.ComponentChangedEventArgs(entityModel?.Id, 
                                                        targetDevice?.Id?.GetParentIdObject(), 
                                                        repository));

            // The returned index is the last one built, so a following duplication can continue
            // the chain.
            return new DuplicationResult(smartIndex, createdObjects.ToArray());
        }

        /// <summary>
        /// Duplicates with no predecessor index and discards the result.
        /// </summary>
        public void Execute(IServiceObject copyTarget, IServiceObject copyMe, IRepository repository)
        {
            this.Execute(copyTarget, copyMe, repository, null);
        }

        /// <summary>
        /// Reloads the object stored under the given Id, so the duplicator works from what the
        /// repository returns rather than from the instance that was passed in.
        /// </summary>
        private static IServiceObject GetEntity(
            IServiceObject entityOrAssociationModel,
            IRepository repository)
        {
            return repository.GetById<IServiceObject>(entityOrAssociationModel.Id);
        }
    }
}
