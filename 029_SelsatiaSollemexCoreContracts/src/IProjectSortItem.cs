/*
 * Supplies a numeric id and a name to be used as sort keys.
 */
namespace Selsatia.Sollemex.Core.Contracts
{
    public interface IProjectSortItem
    {
        int SortId { get; }
        string SortName { get; }
    }
}
