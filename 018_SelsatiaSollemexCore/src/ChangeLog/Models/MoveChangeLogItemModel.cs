/*
 * Data holder for a change-log entry recording a move: the moved entity's name and the old and new
 * parents, all kept as plain strings.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Interfaces.ChangeLog;

namespace Selsatia.Sollemex.Core.ChangeLog.Models
{
    public class MoveChangeLogItemModel : EntityModelBase, IMoveChangeLogItemModel
    {
        public MoveChangeLogItemModel(IIdObject idObject) : base(idObject)
        {
        }

        public string MovedEntityName { get; set; }

        public string OldParent { get; set; }

        public string NewParent { get; set; }
    }
}
