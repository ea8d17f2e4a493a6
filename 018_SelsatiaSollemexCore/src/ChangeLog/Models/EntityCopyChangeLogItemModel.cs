/*
 * Data holder for a change-log entry recording that an entity was copied: the changed object's
 * URI, the source and destination names, and the entity type, with DisplayName captions on the URI
 * and type.
 */
using System.ComponentModel;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Interfaces.ChangeLog;

namespace Selsatia.Sollemex.Core.ChangeLog.Models
{
    public class EntityCopyChangeLogItemModel : EntityModelBase, IEntityCopyChangeLogItemModel
    {
        public EntityCopyChangeLogItemModel(IIdObject idObject)
            : base(idObject)
        {
        }

        [DisplayName("Entity changed Uri")]
        public string ChangedObjectUri { get; set; }

        public string CopyFromName { get; set; }

        public string CopyToName { get; set; }

        [DisplayName("Entity type changed")]
        public string Type { get; set; }
    }
}
