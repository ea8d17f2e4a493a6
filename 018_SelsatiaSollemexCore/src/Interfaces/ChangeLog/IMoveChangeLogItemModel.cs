/*
 * Change-log item recording a move: the moved entity's name, plus its old parent and its new
 * parent.
 */
using Selsatia.Sollemex.Core.Contracts.ChangeLog.Model;
namespace Selsatia.Sollemex.Core.Interfaces.ChangeLog
{
    public interface IMoveChangeLogItemModel : IChangeLogItemModel
    {
        string MovedEntityName { get; }

        string OldParent { get; }

        string NewParent { get; }
    }
}
