/*
 * Immutable result of a sorting status check: whether a location needs new smart indices, and the
 * upper bound below which the completer chains them.
 */
namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.SmartIndex
{
    using Interfaces.Import.GdsProjectDataCompleter.SmartIndex;

    public class SortingStatus : ISortingStatus
    {
        public SortingStatus(bool completionRequired, string supremum)
        {
            CompletionRequired = completionRequired;
            Supremum = supremum;
        }

        public bool CompletionRequired { get; }
        public string Supremum { get; }
    }
}
