/*
 * Change log entry for a change to one entity. It holds the entity's URI, content type, entity
 * type, subtype, name and action type, plus lists of changed properties and changed nodes.
 */
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Model;
using Selsatia.Sollemex.Models.Parser;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Model;

namespace Selsatia.Sollemex.Models.ChangeLog
{
    public class EntityChangeLogItemModel : ChangeLogItemModel, Interfaces.ChangeLog.IEntityChangeLogItemModel, global::Sollemex.LegacyModule.Contracts.ChangeLog.IChangeLogItemModel
    {
        public EntityChangeLogItemModel(IdObject idObject) : base(idObject)
        {
            // The id-only constructor starts both lists empty so a parser can add to them later.
            ChangedProperties = new List<EntityChangeLogItemChangedProperty>();
            ChangedNodes = new List<EntityChangeLogItemChangedNode>();
        }

        public EntityChangeLogItemModel(string id, Uri uri, string author, DateTime created, DateTime lastModified, String changedObjectUri, string contentType, string changedEntityType, string changedEntitySubType, string changedEntityName, string changeActionType, IList<EntityChangeLogItemChangedProperty> changedProperties, IList<EntityChangeLogItemChangedNode> changedNodes) : base(id, uri, author, created, lastModified)
        {
            ChangedObjectUri = changedObjectUri;
            ContentType = contentType;
            ChangedEntityType = changedEntityType;
            ChangedEntitySubType = changedEntitySubType;
            ChangedEntityName = changedEntityName;
            ChangeActionType = changeActionType;
            // The full constructor stores the given lists as they are, so a null argument leaves
            // the property null and later changes to the caller's list show through here.
            ChangedProperties = changedProperties;
            ChangedNodes = changedNodes;
        }
        public string ChangedObjectUri { get; set; }
        public string ContentType { get; set; }
        public string ChangedEntityType { get; set; }
        public string ChangedEntitySubType { get; set; }
        public string ChangedEntityName { get; set; }
        public string ChangeActionType { get; set; }
        /// <summary>
        /// The setters are private, so the lists can only be replaced through a constructor;
        /// callers change their contents instead.
        /// </summary>
        public IList<EntityChangeLogItemChangedProperty> ChangedProperties { get; private set; }
        public IList<EntityChangeLogItemChangedNode> ChangedNodes{ get; private set; }
    }
}
