/*
 * Changes the position of an association without moving it. It updates the existing link with the
 * new index value. Unlike MoveAssociationJob, it neither deletes nor creates a link, and TargetId
 * is not used.
 */
namespace Selsatia.Sollemex.Core.Ui.Buildings.Reordering
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts.DragDrop;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Types;
    using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

    public class ReorderAssociationJob : RepositionRequestBase<ISerializedAssociationObject>
    {
        public ReorderAssociationJob(ISerializedAssociationObject serializedServiceObject, QualifiedName collectionOrAssociationName, IIdObject targetAssociation)
            : base(serializedServiceObject, collectionOrAssociationName, targetAssociation)
        {
        }

        protected override void ExecuteInternal(ISmartIndex newIndex, IRepository repository)
        {
            // The link is named by AssociationId and the linked object by Id. Only the index's
            // string Value is passed on.
            repository.UpdateAssociationLink(this.SerializedServiceObject.AssociationId, this.SerializedServiceObject.Id, newIndex.Value);
        }
    }
}
