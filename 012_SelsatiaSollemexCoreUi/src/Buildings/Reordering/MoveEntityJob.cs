/*
 * Moves an entity into a child collection of the target. It builds that collection's URI from the
 * target's URI and the collection name, then hands the entity id, the new index text and that URI
 * to MoveAndSave in a single repository call.
 */
namespace Selsatia.Sollemex.Core.Ui.Buildings.Reordering
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Types;
    using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

    public class MoveEntityJob : RepositionRequestBase<ISerializedEntity>
    {
        public MoveEntityJob(ISerializedEntity serializedServiceObject, QualifiedName collectionOrAssociationName, IIdObject targetEntityCollection)
            : base(serializedServiceObject, collectionOrAssociationName, targetEntityCollection)
        {
        }

        /// <summary>
        /// Overrides the base default of true. Here the repository work goes through MoveAndSave
        /// rather than Update.
        /// </summary>
        public override bool HasUnsavedChange => false;

        protected override void ExecuteInternal(ISmartIndex newIndex, IRepository repository)
        {
            // The collection URI is derived from the target's UriString plus
            // CollectionOrAssociationName rather than taken from the entity.
            var uriStringOfTargetCollection = IdObject.GetChildCollectionUri(this.TargetId.UriString, this.CollectionOrAssociationName);
            repository.MoveAndSave(this.SerializedServiceObject.Id, newIndex.Value, uriStringOfTargetCollection);
        }
    }
}
