/*
 * Result of a sorting check: whether completion is required, and the supremum.
 */
namespace Selsatia.Sollemex.Core.Interfaces.Import.GdsProjectDataCompleter.SmartIndex
{
    public interface ISortingStatus
    {
        bool CompletionRequired { get; }

        string Supremum { get; }
    }
}
