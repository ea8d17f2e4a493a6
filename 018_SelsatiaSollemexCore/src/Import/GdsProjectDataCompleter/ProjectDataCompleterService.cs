/*
 * Runs one keyed completer for each CompletionStages value, in enum order, for both import and
 * merge. On import it registers the device entries, an entity retriever built from them and an
 * association snapshot service in the execution scope. All stages run inside that registration,
 * which is then disposed. Merge yields one patch result per stage, lazily.
 */
using Autofac.Features.Indexed;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Import;
using IEntry = Selsatia.Sollemex.Core.Contracts.Import.IEntry;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter
{
  internal class ProjectDataCompleterService : IProjectDataCompleterService
  {
    #region Fields

    /// <summary>
    /// Autofac's IIndex indexer throws for a stage value that has no keyed completer registration.
    /// </summary>
    private readonly IIndex<CompletionStages, IProjectDataCompleter> dataCompleterList;

    private readonly IExecutionScope scope;

    private readonly IEntityRetrieverFactory entityRetrieverFactory;

    private readonly IPatchResultBag patchResultBag;

    private readonly ISnapshotServiceFactory snapshotServiceFactory;

    #endregion Fields

    #region Constructors

    public ProjectDataCompleterService(IIndex<CompletionStages, IProjectDataCompleter> dataCompleterList, IExecutionScope scope, IEntityRetrieverFactory entityRetrieverFactory, IPatchResultBag patchResultBag, ISnapshotServiceFactory snapshotServiceFactory)
    {
      this.dataCompleterList = dataCompleterList;
      this.scope = scope;
      this.entityRetrieverFactory = entityRetrieverFactory;
      this.patchResultBag = patchResultBag;
      this.snapshotServiceFactory = snapshotServiceFactory;
    }

    #endregion Constructors

    #region Methods

    public void ExecuteOnImport(IList<IEntry> deviceEntries)
    {
      // The snapshot service receives the device entries' associations as its second argument and
      // empty lists for the other two.
      IAssociationSnapshotService associationSnapshotService = this.snapshotServiceFactory.Create(new List<IAssocEntry>(), deviceEntries.OfType<IAssocEntry>(), new List<IAssocEntry>());

      // The registrations must exist before the stages run, so that completers resolving these
      // services from the scope can find them.
      using (this.Register(deviceEntries, this.entityRetrieverFactory.CreateEntityRetriever(deviceEntries), associationSnapshotService))
      {
        // Enum.GetValues returns values sorted by underlying value, so stages run in numeric
        // order.
        foreach (CompletionStages item in System.Enum.GetValues(typeof(CompletionStages)))
        {
          this.dataCompleterList[item].ExecuteOnImport(deviceEntries);
        }
      }
    }

    /// <summary>
    /// As an iterator, this runs nothing until enumerated, and each stage runs as the caller
    /// advances. IEntries is resolved again for every stage, and completers receive null when it or
    /// its ImportEntries is null.
    /// </summary>
    public IEnumerable<IPatchResult> ExecuteOnMerge()
    {
      foreach (CompletionStages item in System.Enum.GetValues(typeof(CompletionStages)))
      {
        yield return this.dataCompleterList[item].ExecuteOnMerge(this.scope.Resolve<IEntries>()?.ImportEntries?.ToArray());
      }
    }

    /// <summary>
    /// If the scope is null, the result is null, which the using statement accepts. If a Register
    /// call yields null, the scope itself is returned and is therefore disposed by the caller's
    /// using block.
    /// </summary>
    private IExecutionScope Register(IList<IEntry> entryList, IEntityRetriever entityRetriever, IAssociationSnapshotService associationSnapshotService)
    {
      return this.scope
        ?.Register(entryList)
        ?.Register(entityRetriever)
        ?.Register(associationSnapshotService)
          ?? this.scope;
    }

    #endregion Methods
  }
}
