/*
 * Change log entry described only by a Key and an optional Parameter, both set after construction
 * since the constructor takes just the id.
 */
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Models.ChangeLog.Keyed
{
    public class KeyedChangeLogItemModel : ChangeLogItemModel, global::Sollemex.LegacyModule.Contracts.ChangeLog.IKeyedChangeLogItemModel
    {
        public KeyedChangeLogItemModel(IIdObject id) : base(id)
        {
        }
        public string Key { get; set; }
        public string Parameter { get; set; }
    }
}
