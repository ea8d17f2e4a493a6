/*
 * Classifies an entity retriever's entries as new or existing by checking each entry's key against
 * the hash table of the last commissioning. A key that is absent makes a channel view a new
 * function and a user a new user. A key that is present makes any XML entry an existing entity.
 * All three queries are deferred LINQ, so each enumeration re-reads the retriever and the table as
 * they are at that time.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;
using log4net;

namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.Function
{
    internal class MergeEntityRetriever : IMergeEntityRetriever
    {
        private readonly IEntityRetriever entiryRetriever;
        private readonly IHashTable       lastCommissionedHashTable;
        public  MergeEntityRetriever(IEntityRetriever entiryRetriever, IHashTable lastCommissionedHashTable)
        {
            this.entiryRetriever           = entiryRetriever;
            this.lastCommissionedHashTable = lastCommissionedHashTable;
        }

        /// <summary>
        /// An entry counts as a new function only if it is both in the channel-views collection and
        /// missing from the last commissioning; a channel view that was already commissioned is
        /// returned by GetNotNewEntities instead.
        /// </summary>
        public IEnumerable<IXmlEntry> GetNewFunctions() => entiryRetriever
                                                          .OfType<IXmlEntry>()
                                                          .Where(xmlEntry => xmlEntry.CollectionMatches(QualifiedName.ChannelViews))
                                                          .Where(channelViewEntry => !lastCommissionedHashTable.ContainsKey(channelViewEntry.Key));

        public IEnumerable<IXmlEntry> GetNewUsers() => entiryRetriever
                                                      .GetUsers()
                                                      .Where(channelViewEntry => !lastCommissionedHashTable.ContainsKey(channelViewEntry.Key));

        /// <summary>
        /// There is no collection filter here: every XML entry whose key was commissioned last time
        /// is returned, whatever its kind.
        /// </summary>
        public IEnumerable<IXmlEntry> GetNotNewEntities() => entiryRetriever
                                                            .OfType<IXmlEntry>()
                                                            .Where(channelViewEntry => lastCommissionedHashTable.ContainsKey(channelViewEntry.Key));
    }
}
