/*
 * Returns the minimum smart index for an entity id, as a string.
 */
namespace Selsatia.Sollemex.Core.Interfaces.Import.GdsProjectDataCompleter.SmartIndex
{
    public interface IMinSmartIndexResolver
    {
        string GetMinSmartIndex(string entityId);
    }
}
