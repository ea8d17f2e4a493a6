using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.Import
{
    /// <summary>
    /// Provides capability to get useful informations from import entries in merge scenario.
    /// </summary>
    public interface IMergeEntityRetriever
    {
        /// <summary>
        /// Functions and users that are new in the merge, plus entities that already exist.
        /// </summary>
        IEnumerable<IXmlEntry> GetNewFunctions();

        IEnumerable<IXmlEntry> GetNewUsers();

        IEnumerable<IXmlEntry> GetNotNewEntities();
    }
}
