/*
 * Describes one recorded change as an Action value paired with an EntityCategory, such as an
 * insert of a document or a delete of an association. UpdateEntityChangeInfo adds the entity
 * before and after an update to that pair. Both types assign their values only in constructors, so
 * each record stays fixed once built.
 */
using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Data.File;
using Selsatia.BaseSystem.Dto.Association;
using Selsatia.BaseSystem.Dto.Inventory;

namespace Selsatia.Service.Configuration.Data.Undo
{
    public class ChangeInfo : IChangeInfo
    {
        public ChangeInfo(Action changeAction, EntityCategory category)
        {
            Action = changeAction;
            Category = category;
        }

        public Action Action { get; private set; }
        public EntityCategory Category { get; private set; }
    }

    public class UpdateEntityChangeInfo : ChangeInfo
    {
        public UpdateEntityChangeInfo(Action changeAction, EntityCategory category, IDomainEntity oldEntity, IDomainEntity newEntity)
            : base(changeAction, category)
        {
            OldEntity = oldEntity;
            NewEntity = newEntity;
        }

        public IDomainEntity OldEntity { get; private set; }
        public IDomainEntity NewEntity { get; private set; }
    }   
}
