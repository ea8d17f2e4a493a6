/*
 * Read-only string lookup by key, contravariant in the key type.
 */
namespace Selsatia.Sollemex.Core.Contracts
{
    public interface ITagDictionary<in TKey>
    {
        string this[TKey key] { get; }
    }
}
