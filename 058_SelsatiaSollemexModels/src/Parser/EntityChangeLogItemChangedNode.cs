/*
 * One changed node value, possibly with a nested Item forming a chain.
 */
namespace Selsatia.Sollemex.Models.Parser
{
    public class EntityChangeLogItemChangedNode
    {
        public string Value { get; set; }
        public EntityChangeLogItemChangedNode Item { get; set; }
    }
}
