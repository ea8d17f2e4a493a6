/*
 * Mutable entry store: add, remove with a success flag, and enumeration of IEntry items.
 */
namespace Selsatia.Sollemex.Core.Contracts.Import
{
    using System.Collections.Generic;

    public interface IEntityRetrieverService
    {
        bool Remove(IEntry item);

        IEnumerator<IEntry> GetEnumerator();

        void Add(IEntry item);
    }
}
