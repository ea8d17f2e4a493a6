/*
 * Completes the smart indexes under a location entry, bounded by a supremum value.
 */
using Selsatia.Sollemex.Core.Contracts.Import;
namespace Selsatia.Sollemex.Core.Interfaces.Import.GdsProjectDataCompleter.SmartIndex
{
    public interface ISmartIndexCompleter
    {
        void Execute(IEntry locationEntry, string supremum);
    }
}
