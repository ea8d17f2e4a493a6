/*
 * Removes topology-segment and zone associations to channel connectors during import when any of
 * their ends points to an entity that cannot be found. Both the entity retriever and the entry
 * list are resolved from the runtime scope on first use, not at construction. Merging contributes
 * an empty patch result.
 */
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Helper.ObjectModelElementTypes;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter
{
  internal class ChannelConnectorCompleterService : IProjectDataCompleter
  {
    #region Fields

    private readonly Lazy<IEntityRetriever> entityRetriever;

    private readonly Lazy<IList<IEntry>> entries;

    #endregion Fields

    #region Constructors

    public ChannelConnectorCompleterService(IRuntimeScope scope)
    {
      this.entityRetriever = new Lazy<IEntityRetriever>(() => scope?.Resolve<IEntityRetriever>());
      this.entries = new Lazy<IList<IEntry>>(() => scope?.Resolve<IList<IEntry>>());
    }

    #endregion Constructors

    #region Methods

    public void ExecuteOnImport(IEnumerable<IEntry> deviceEntries)
    {
      // DistinctBy checks each association Uid once, and ToArray takes a snapshot first, so
      // entries are not removed from the list while this query is still being enumerated.
      foreach (IAssocEntry item in this.entityRetriever.Value.GetAssociations(USedAssociationTypes.TopologySegmentToChannelConnector).DistinctBy(assoc => assoc.Uid).ToArray())
      {
        // An association is removed as soon as one end's Uid resolves to null. For example, an
        // existing segment linked to a missing connector loses the association.
        if (item.Ends.Any(end => this.entityRetriever.Value.GetBy(end.Uid) == null))
        {
          this.entries.Value.Remove(item);
        }
      }

      // The same missing-end rule applies to zone-to-connector associations.
      foreach (IAssocEntry item in this.entityRetriever.Value.GetAssociations(USedAssociationTypes.ZoneToChannelConnector).DistinctBy(assoc => assoc.Uid).ToArray())
      {
        if (item.Ends.Any(end => this.entityRetriever.Value.GetBy(end.Uid) == null))
        {
          this.entries.Value.Remove(item);
        }
      }
    }

    /// <summary>
    /// This stage has nothing to patch on merge, so it returns a fresh, empty result.
    /// </summary>
    public IPatchResult ExecuteOnMerge(IEnumerable<IEntry> deviceEntries)
    {
      return new PatchResultBag.PatchResult();
    }

    #endregion Methods
  }
}
