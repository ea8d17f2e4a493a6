/*
 * Change log entry for a moved entity, recording its name and the old and new parent as strings.
 * It is either built bare from an id and filled by MoveChangeLogItemParser, or given every value
 * at once.
 */
using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Model;
using Selsatia.Sollemex.Models.Interfaces.ChangeLog;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Model;

namespace Selsatia.Sollemex.Models.ChangeLog
{
    public class MoveChangeLogItemModel : ChangeLogItemModel, IMoveChangeLogItemModel
    {
        public MoveChangeLogItemModel(IdObject idObject) : base(idObject)
        {
        }

        public MoveChangeLogItemModel(string id, Uri uri, string author, DateTime created, DateTime lastModified, String movedEntityName, String oldParent, string newParent) : base(id, uri, author, created, lastModified)
        {
            MovedEntityName = movedEntityName;
            OldParent = oldParent;
            NewParent = newParent;
        }

        public string MovedEntityName { get; set; }

        public string OldParent { get; set; }

        public string NewParent { get; set; }
    }
}
