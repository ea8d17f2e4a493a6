/*
 * Data holder for a change-log entry that records a change to one entity. It keeps the entity's
 * URI, content type, type and sub type, name and action type, plus lists of changed properties and
 * changed nodes. DisplayName attributes give the captions for the string properties.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.ChangeLog.Models;
using Selsatia.Sollemex.Core.Interfaces.ChangeLog;
using System.Collections.Generic;
using System.ComponentModel;

namespace Selsatia.Sollemex.Core.ChangeLog.Models
{
    public class EntityChangeLogItemModel : EntityModelBase, IEntityChangeLogItemModel
    {
        public EntityChangeLogItemModel(IIdObject idObject)
            : base(idObject)
        {
            // Both lists are created here and have private setters, so callers fill them in place
            // rather than replacing them.
            this.ChangedProperties = new List<EntityChangeLogItemChangedProperty>();
            this.ChangedNodes = new List<EntityChangeLogItemChangedNode>();
        }

        [DisplayName("Entity changed Uri")]
        public string ChangedObjectUri { get; set; }

        [DisplayName("Content type")]
        public string ContentType { get; set; }

        [DisplayName("Entity type changed")]
        public string ChangedEntityType { get; set; }

        [DisplayName("Entity sub type")]
        public string ChangedEntitySubType { get; set; }

        [DisplayName("Entity name")]
        public string ChangedEntityName { get; set; }

        [DisplayName("Action type")]
        public string ChangeActionType { get; set; }

        public IList<EntityChangeLogItemChangedProperty> ChangedProperties { get; private set; }

        public IList<EntityChangeLogItemChangedNode> ChangedNodes { get; private set; }
    }
}
