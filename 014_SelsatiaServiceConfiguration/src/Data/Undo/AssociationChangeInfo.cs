using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Data.Association;

namespace Selsatia.Service.Configuration.Data.Undo
{
    /// <summary>
    /// An association that an undo or redo step restored or removed.
    /// </summary>
    public class AssociationChangeInfo : ChangeInfo
    {
        public AssociationChangeInfo(EntityKey id, Action changeAction, EntityCategory category, IAssociation associationLink)
            : base(changeAction, category)
        {
            Id = id;
            AssociationLink = associationLink;
        }

        public EntityKey Id { get; private set; }

        public IAssociation AssociationLink { get; private set; }
    }
}
