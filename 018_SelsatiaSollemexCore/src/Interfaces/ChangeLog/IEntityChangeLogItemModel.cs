/*
 * Defines two shapes of change-log item. One describes a change to an entity: its URI, content
 * type, entity type and subtype, name, action, and lists of changed properties and nodes. The
 * other describes a copy.
 */
using Selsatia.Sollemex.Core.ChangeLog;
using Selsatia.Sollemex.Core.Contracts.ChangeLog.Model;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Interfaces.ChangeLog
{
    public interface IEntityChangeLogItemModel : IChangeLogItemModel
    {
        string ChangedObjectUri { get; }
        string ContentType { get; }
        string ChangedEntityType { get; }
        string ChangedEntitySubType { get; }
        string ChangedEntityName { get; }
        string ChangeActionType { get; }
        IList<EntityChangeLogItemChangedProperty> ChangedProperties { get; }
        IList<EntityChangeLogItemChangedNode> ChangedNodes { get; }
    }

    /// <summary>
    /// Copy items record the copy type, the source and destination names, and the object URI, but
    /// carry no property or node lists.
    /// </summary>
    public interface IEntityCopyChangeLogItemModel : IChangeLogItemModel
    {
        string Type { get; }
        string CopyToName { get; }
        string CopyFromName { get; }
        string ChangedObjectUri { get; }
    }
}
