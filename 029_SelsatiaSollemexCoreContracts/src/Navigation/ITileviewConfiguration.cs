/*
 * Holds the tag of the active scope for a tile view; it can be read and set.
 */
namespace Selsatia.Sollemex.Core.Contracts.Navigation
{
    public interface ITileviewConfiguration
    {
        string ActiveScopeTag { get; set; }
    }
}
