/*
 * Moves a component to another building by replacing its LockComponentIntoBuilding association.
 * Execute loads the component through a fresh repository, finds its current link in the object
 * cache, deletes that link, creates a link to the new building and saves with a change-log entry.
 * If the component is not found or has no current link, nothing is changed.
 */
namespace Selsatia.Sollemex.Core.Channels.Operations
{
    using System;
    using System.Linq;

    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations;
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Cache;
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Model;
    using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
    using Selsatia.Sollemex.Core.Channels.Interfaces;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Buildings;
    using Selsatia.Sollemex.Core.Contracts.Components;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Types;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

    public class ComponentMoveAssociationOperation : IComponentMoveAssociationOperation
    {
        #region Fields

        /// <summary>
        /// Association links are looked up here, not through the repository.
        /// </summary>
        private readonly IObjectCacheFacade objCache;

        private readonly IRepositoryFactory repositoryFactory;

        #endregion Fields

        #region Constructors and Destructors

        public ComponentMoveAssociationOperation(IRepositoryFactory repositoryFactory, IObjectCacheFacade objCache)
        {
            this.repositoryFactory = repositoryFactory;
            this.objCache = objCache;
        }

        #endregion Constructors and Destructors

        #region Public Methods and Operators

        /// <summary>
        /// Deletes the old association and then creates the new association
        /// </summary>
        /// <param name="componentId">Component id</param>
        /// <param name="building">Building which will be the endpoint of the association</param>
        public void Execute(IIdObject componentId, ILocationModel building)
        {
            // The repository is created for each call and disposed when Execute returns.
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                var component = repository.GetById<IComponentModel>(componentId);
                IIdObject existingAssociationUri;
                // The move happens only when a current association exists; a component with no
                // building link is not linked by this method.
                if (component != null && this.TryFindOldComponentAssociation(component.Id, out existingAssociationUri))
                {
                    repository.DeleteAssociation(existingAssociationUri);
                    repository.CreateAssociation(component, building, QualifiedName.LockComponentIntoBuilding);
                    // Delete and create are passed to a single SaveChanges call, labelled with the
                    // change-log key and the component and building names.
                    repository.SaveChanges(
                        "ChangeLogComponentMoveAssociation",
                        new LocalizationElement(component.EntityName),
                        new LocalizationElement(building.EntityName));
                }
            }
        }

        #endregion Public Methods and Operators

        /// <summary>
        /// Returns true and the link's id only when exactly one LockComponentIntoBuilding link
        /// matches the component.
        /// </summary>
        private bool TryFindOldComponentAssociation(IIdObject componentId, out IIdObject existingAssociationUri)
        {
            existingAssociationUri = null;
            var linksMatchingComponentId =
                this.objCache.GetMatchingAssociationLinks(
                    componentId, QualifiedName.LockComponentIntoBuilding).ToList();
            // SingleOrDefault throws InvalidOperationException if more than one link matches, so a
            // component locked into two buildings makes Execute throw.
            var existingAssociation = linksMatchingComponentId.SingleOrDefault();
            if (existingAssociation != null)
            {
                existingAssociationUri = existingAssociation.Id;
            }

            return existingAssociationUri != null;
        }
    }
}
