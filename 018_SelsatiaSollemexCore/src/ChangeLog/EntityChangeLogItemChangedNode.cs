/*
 * One link of a changed-node chain: a value and an optional nested node.
 */
namespace Selsatia.Sollemex.Core.ChangeLog
{
    public class EntityChangeLogItemChangedNode
    {
        public string Value { get; set; }

        public EntityChangeLogItemChangedNode Item { get; set; }
    }
}
