/*
 * Carries associations from one service object over to another during duplication. Execute gathers
 * every entity linked to the source under each white-listed qualified name. For each entity it
 * asks the lazily resolved factory for an operation matching the entity's runtime type, and that
 * operation attaches the entity to the destination. CopyAssociations links the copy directly to
 * every entity associated with the original. CopySortAssociation either copies an association
 * model or creates a new association that carries a predecessor.
 */
namespace Selsatia.Sollemex.Core.Operations
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels;
    using Selsatia.Sollemex.Core.Contracts.Operations;
    using Selsatia.Sollemex.Core.Contracts.Validation;
    using Selsatia.Sollemex.Universal.Logging;
    using Selsatia.Sollemex.Universal.Types;
    using log4net;
    using System.Linq;

    /// <summary>Defines the <see cref="AssociationDuplicationHandler" />.</summary>
    public class AssociationDuplicationHandler : IAssociationDuplicationHandler
    {
        /// <summary>Defines the duplicate operation factory.</summary>
        private readonly System.Lazy<IDuplicationOperationFactory> duplicateOperationFactory;

        /// <summary>Initializes a new instance of the <see cref="AssociationDuplicationHandler"/> class.</summary>
        /// <param name="duplicateOperationFactory">The duplicate operation factory.</param>
        public AssociationDuplicationHandler(
            System.Lazy<IDuplicationOperationFactory> duplicateOperationFactory)
        {
            // The factory itself is only resolved when Execute first reads Value, not during
            // construction.
            this.duplicateOperationFactory = duplicateOperationFactory;
        }

        /// <inheritdoc/>
        public void Execute(IServiceObject source, IServiceObject destination, IRepository repository, params QualifiedName[] whiteList)
        {
            // ToList finishes all repository lookups before any duplicate operation runs. An empty
            // white list yields no work, and an entity associated under two white-listed names is
            // visited twice.
            var possibleAssociations = whiteList.SelectMany(qn => repository.GetAssociatedEntities<IServiceObject>(source, qn)).ToList();

            foreach (var destinationAssociation in possibleAssociations)
            {
                // The runtime type, not the declared IServiceObject, decides which operation is
                // used.
                var destinationAssociationType = destinationAssociation.GetType();

                var duplicateOperation = this.duplicateOperationFactory.Value.GetAssociationDuplicateOperation(destinationAssociationType);
                // Entities whose type has no registered operation are skipped without any message.
                if (duplicateOperation != null)
                {
                    duplicateOperation.Execute(destination, destinationAssociation, repository);
                }
            }
        }

        /// <inheritdoc/>
        public void CopyAssociations(IServiceObject copy, IServiceObject original, QualifiedName qualifiedName,
            IRepository repository)
        {
            // Each entity associated with the original is linked to the copy under the same
            // qualified name, one CreateAssociation call per entity.
            foreach (var obj in repository.GetAssociatedEntities<IServiceObject>(original, qualifiedName))
            {
                repository.CreateAssociation(copy, obj, qualifiedName);
            }
        }

        /// <inheritdoc/>
        public void CopySortAssociation(IServiceObject entityCopy, IServiceObject copyTarget, IServiceObject copyMe,
            QualifiedName qualifiedName, IRepository repository, Universal.Interfaces.ISmartIndex predecessor)
        {
            // An association model is handed to CopyAssociation as a whole. Any other object gets
            // a new association from copyTarget to entityCopy, with predecessor passed along.
            if (copyMe is IAssociationModel)
            {
                repository.CopyAssociation(entityCopy, copyTarget, (IAssociationModel)copyMe, qualifiedName);
            }
            else
            {
                repository.CreateAssociation(copyTarget, entityCopy, qualifiedName, predecessor);
            }
        }
    }
}
