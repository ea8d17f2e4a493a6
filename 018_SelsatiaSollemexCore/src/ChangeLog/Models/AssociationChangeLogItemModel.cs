/*
 * Data holder for a change-log entry about an association, holding an action string plus the
 * entity names and resource names of its two sides, with identity taken from the given id.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.ChangeLog;

namespace Selsatia.Sollemex.Core.ChangeLog.Models
{
    public class AssociationChangeLogItemModel : EntityModelBase, IAssociationChangeLogItemModel
    {
        public AssociationChangeLogItemModel(IIdObject idObject) : base(idObject)
        {
        }

        public string Action { get; set; }

        public string EntityName1 { get; set; }

        public string EntityName2 { get; set; }

        public string ResourceName1 { get; set; }

        public string ResourceName2 { get; set; }
    }
}
