/*
 * Pairs a string predicate, Match, with a string transform, Patch.
 */
namespace Selsatia.Sollemex.Core.Import
{
    public interface IAssociationPatcher
    {
        bool Match(string url);
        string Patch(string url);
    }
}
