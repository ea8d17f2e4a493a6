/*
 * Change log entry for a copied entity, keeping the changed object's URI, the names copied from
 * and to, and a type string. The id-only constructor leaves all four null until a parser sets
 * them.
 */
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Model;
using Selsatia.Sollemex.Models.Interfaces.ChangeLog;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Model;

namespace Selsatia.Sollemex.Models.ChangeLog
{
    public class EntityCopyChangeLogItemModel : ChangeLogItemModel, IEntityCopyChangeLogItemModel
    {
        public EntityCopyChangeLogItemModel(IdObject idObject) : base(idObject)
        {
        }

        public EntityCopyChangeLogItemModel(string id, Uri uri, string author, DateTime created, DateTime lastModified, String changedObjectUri, String copyFromName, String copyToName, String type) : base(id, uri, author, created, lastModified)
        {
            ChangedObjectUri = changedObjectUri;
            CopyFromName = copyFromName;
            CopyToName = copyToName;
            // Type is stored as a plain string here, not as an entity type value.
            Type = type;
        }
        public string ChangedObjectUri { get; set; }
        public string CopyFromName { get; set; }
        public string CopyToName { get; set; }
        public string Type { get; set; }
    }
}
