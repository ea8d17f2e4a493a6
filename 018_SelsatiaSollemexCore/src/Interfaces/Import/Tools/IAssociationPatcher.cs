/*
 * Match tests whether a URL applies, and Patch returns a rewritten URL.
 */
namespace Selsatia.Sollemex.Core.Interfaces.Import.Tools
{
    public interface IAssociationPatcher
    {
        bool Match(string url);

        string Patch(string url);
    }
}
