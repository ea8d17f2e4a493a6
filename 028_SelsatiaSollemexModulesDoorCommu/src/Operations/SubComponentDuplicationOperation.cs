using System;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Operations;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

namespace Selsatia.Sollemex.Modules.DoorCommunication.Operations
{
    /// <summary>
    /// Duplicates, if applicable, the selected sub component.
    /// </summary>
    /// <remarks>Derives from <see cref="IParentChildDuplicateOperation"/> to make use of 
    /// the prep command structure. This command does not expect to be called from prep, though
    /// as there, the target is the then parent device, not subcomponent.</remarks>
    public class SubComponentDuplicationOperation : IParentChildDuplicateOperation
    {
        /// <summary>
        /// Parameter reset on the copy; sub components use a different name from the bus component
        /// one.
        /// </summary>
        public const string BusAddress = "ComBusAddress";

        private readonly IModelDuplicator duplicator;
        private readonly IParentChildHandler parentChildHandler;
        private readonly IComponentService componentService;

        public SubComponentDuplicationOperation(
            IModelDuplicator duplicator,
            IParentChildHandler parentChildHandler,
            IComponentService componentService)
        {
            this.duplicator = duplicator;
            this.parentChildHandler = parentChildHandler;
            this.componentService = componentService;
        }

        public void Execute(IServiceObject copyTarget, IServiceObject copyMe, IRepository repository)
        {
            // The new id is derived from the target, which is the parent device rather than a sub
            // component.
            var entityModel = this.duplicator.Execute<ISubComponentModel>(
                copyMe,
                IdObject.CreateNewId(copyTarget, QualifiedName.GenericSubComponents));

            // Reset before the model is created so the stored copy never holds the source's
            // address.
            this.componentService.SetParameterToDefault(entityModel, BusAddress);

            // create the entity model in the repository manually as so far no other entity
            // shares the same id, because the id of the source entity has not been reused.
            // the cached entities can now load the new entity from the repository and
            // operate with it on request.
            repository.Create(entityModel);

            // Copies channel references and user texts only; nested sub components are not copied
            // here.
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
        }

        /// <summary>
        /// Positioned duplication is not supported; callers must use the three-argument overload.
        /// </summary>
        public IDuplicationResult Execute(IServiceObject copyTarget, IServiceObject copyMe, IRepository repository, ISmartIndex predecessor)
        {
            throw new NotImplementedException("SubComponentDuplicationOperation is not yet ready to copy items with smart indices!");
        }
    }

}
