/*
 * Builds an IEntityRetriever over a given list of import entries.
 */
namespace Selsatia.Sollemex.Core.Contracts.Import
{
    using System.Collections.Generic;

    public interface IEntityRetrieverFactory
    {
        IEntityRetriever CreateEntityRetriever(IList<IEntry> entries);
    }
}
