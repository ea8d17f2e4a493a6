/*
 * An entry prepared for sorting, carrying its smart index alongside its id and key.
 */
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Universal.Interfaces;
namespace Selsatia.Sollemex.Core.Interfaces.Import.GdsProjectDataCompleter.SmartIndex
{
    internal interface ISortedEntry
    {
        ISmartIndex SmartIndex { get; }

        string Id { get; }

        IKey Key { get; }
    }
}
