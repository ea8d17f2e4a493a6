/*
 * Moves an association to another target in two steps. It deletes the existing association link,
 * then creates a new one from the same object id to TargetId under the given name at the new
 * index. RepositionJobFactory picks this job for a Move of an association object.
 */
namespace Selsatia.Sollemex.Core.Ui.Buildings.Reordering
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts.DragDrop;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Types;
    using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

    public class MoveAssociationJob : RepositionRequestBase<ISerializedAssociationObject>
    {
        public MoveAssociationJob(ISerializedAssociationObject serializedServiceObject, QualifiedName collectionOrAssociationName, IIdObject targetAssociation)
            : base(serializedServiceObject, collectionOrAssociationName, targetAssociation)
        {
        }

        protected override void ExecuteInternal(ISmartIndex newIndex, IRepository repository)
        {
            // The deletion uses the link's own AssociationId. The creation then takes only ids, so
            // the new link is built from SerializedServiceObject.Id, TargetId, the name and
            // newIndex.
            repository.DeleteAssociation(this.SerializedServiceObject.AssociationId);
            repository.CreateAssociationFromIds(this.SerializedServiceObject.Id, this.TargetId, this.CollectionOrAssociationName, newIndex);
        }
    }
}
