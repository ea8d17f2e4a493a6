/*
 * Data holder for a change-log entry described by a key or function string and a parameter string,
 * with identity from the given id.
 */
using System.ComponentModel;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Core.ChangeLog.Models
{
    public class KeyedChangeLogItemModel : EntityModelBase, IKeyedChangeLogItemModel
    {
        public KeyedChangeLogItemModel(IIdObject id) : base(id)
        {
        }

        [DisplayName("Key/Function")]
        public string Key { get; set; }

        public string Parameter { get; set; }
    }
}
