/*
 * Changes an entity's position within its current collection. It loads the entity as an
 * IOrderedModel by id, overwrites its smart index with the new value and writes it back with
 * Update. TargetId and the collection name are not used here.
 */
namespace Selsatia.Sollemex.Core.Ui.Buildings.Reordering
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Types;
    using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

    public class ReorderEntityJob : RepositionRequestBase<ISerializedEntity>
    {
        public ReorderEntityJob(ISerializedEntity serializedServiceObject, QualifiedName collectionOrAssociationName, IIdObject targetEntityCollection)
            : base(serializedServiceObject, collectionOrAssociationName, targetEntityCollection)
        {
        }

        protected override void ExecuteInternal(ISmartIndex newIndex, IRepository repository)
        {
            var entity = repository.GetById<IOrderedModel>(this.SerializedServiceObject.Id);
            // The GetById result is used without a null check, so a missing entity throws at this
            // line.
            entity.SmartIndex = newIndex.Value;

            repository.Update(entity);
        }
    }
}
