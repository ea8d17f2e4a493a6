/*
 * Change-log entry for an association between two entities, exposing the action plus an entity
 * name and resource name for each side.
 */
using Selsatia.Sollemex.Core.Contracts.ChangeLog.Model;

namespace Selsatia.Sollemex.Core.Interfaces.ChangeLog
{
    public interface IAssociationChangeLogItemModel : IChangeLogItemModel
    {
        string Action { get; }

        string EntityName1 { get; }

        string EntityName2 { get; }

        string ResourceName1 { get; }

        string ResourceName2 { get; }
    }
}
