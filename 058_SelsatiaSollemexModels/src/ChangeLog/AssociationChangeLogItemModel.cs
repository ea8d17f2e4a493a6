/*
 * Change log entry for an association, carrying the action plus the name and resource name of each
 * of its two entities. Either a parser fills these in after the id-only constructor, or the second
 * constructor sets them all at once.
 */
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Model;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Model;

namespace Selsatia.Sollemex.Models.ChangeLog
{
    public class AssociationChangeLogItemModel : ChangeLogItemModel, Interfaces.ChangeLog.IAssociationChangeLogItemModel, global::Sollemex.LegacyModule.Contracts.ChangeLog.IChangeLogItemModel
    {
        public AssociationChangeLogItemModel(IdObject idObject) : base(idObject)
        {
        }

        public AssociationChangeLogItemModel(string id, Uri uri, string author, DateTime created, DateTime lastModified, String action, String entityName1, string entityName2, string resourceName1, string resourceName2) : base(id, uri, author, created, lastModified)
		{
			// ResourceName1 and ResourceName2 hold whatever the caller passes; the association
			// parser here fills them from each entity's Type value.
			Action = action;
			EntityName1 = entityName1;
			EntityName2 = entityName2;
			ResourceName1 = resourceName1;
			ResourceName2 = resourceName2;
		}
        public string Action { get; set; }
        public string EntityName1 { get; set; }

        public string EntityName2 { get; set; }

        public string ResourceName1 { get; set; }

        public string ResourceName2 { get; set; }
    }
}
