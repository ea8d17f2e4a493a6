/*
 * Keeps named patch-result collections, one per scope name. CreateScoped adds a fresh PatchResult
 * under a name and returns a disposable that removes it again. GetBag works only while that scope
 * is still open. Each PatchResult gathers names of associations and entities to add, update, merge
 * or delete, plus merge actions to ignore, and logs every addition at debug level.
 */
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Universal.Logging;
using log4net;
using System;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter
{
  internal class PatchResultBag : IPatchResultBag
  {
    private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(PatchResultBag));

    /// <summary>
    /// Dictionary semantics apply: adding a name that is already open throws ArgumentException, and
    /// reading a name that was never opened or is already disposed throws KeyNotFoundException.
    /// </summary>
    private readonly IDictionary<string, IPatchResult> bags = new Dictionary<string, IPatchResult>();

    public IPatchResult GetBag(string scopeName)
    {
      // Throws if no open scope has this name.
      return this.bags[scopeName];
    }

    public IDisposable CreateScoped(string scopeName)
    {
      IPatchResult patchResult = new PatchResult();
      // A name can be opened again only after its earlier scope has been disposed, because Add
      // rejects duplicates.
      this.bags.Add(scopeName, patchResult);
      return new ScopeDisposal(this, scopeName);
    }

    /// <summary>
    /// The enum overloads key by the member name from ToString, so they share keys with the string
    /// overloads.
    /// </summary>
    public IDisposable CreateScoped(PatchResultBagName scopeName)
    {
      return CreateScoped(scopeName.ToString());
    }

    public IPatchResult GetBag(PatchResultBagName value)
    {
      return GetBag(value.ToString());
    }

    /// <summary>
    /// Remove returns false when the name is absent, so disposing a scope twice does nothing more.
    /// </summary>
    private void RemoveBag(string scopeName)
    {
      this.bags.Remove(scopeName);
    }

    /// <summary>
    /// Each list keeps insertion order and accepts duplicates, except the entity-delete list.
    /// </summary>
    internal class PatchResult : IPatchResult
    {
      private readonly IList<string> associationsToDelete = new List<string>();

      private readonly IList<string> entitiesToDelete = new List<string>();

      private readonly IList<string> mergeActionsToIgnore = new List<string>();

      private readonly IList<string> entitiesToUpdate = new List<string>();

      private readonly IList<string> entitiesToMerge = new List<string>();
      private readonly IList<string> assocsToAdd = new List<string>();

      /// <summary>
      /// The properties return the live lists rather than copies, so later additions show up
      /// through them.
      /// </summary>
      public IEnumerable<string> AssocsToAdd
      {
        get
        {
          return this.assocsToAdd;
        }
      }

      public IEnumerable<string> MergeActionsToIgnore
      {
        get
        {
          return this.mergeActionsToIgnore;
        }
      }

      public IEnumerable<string> EntitiesToUpdate
      {
        get
        {
          return this.entitiesToUpdate;
        }
      }

      public IEnumerable<string> EntitiesToMerge
      {
        get
        {
          return this.entitiesToMerge;
        }
      }

      public IEnumerable<string> EntitiesToDelete
      {
        get
        {
          return this.entitiesToDelete;
        }
      }

      public IEnumerable<string> AssociationsToDelete
      {
        get
        {
          return this.associationsToDelete;
        }
      }

      public void AddAssocsToAdd(string fileName)
      {
        Log.Debug("HASHING: assoc to add: " + fileName);
        this.assocsToAdd.Add(fileName);
      }

      public void AddEntitiesToUpdate(string fileName)
      {
        Log.Debug("HASHING: entity to update: " + fileName);
        this.entitiesToUpdate.Add(fileName);
      }

      public void AddEntitiesToDelete(string fileName)
      {
        Log.Debug("HASHING: entity to delete: " + fileName);
        // Only deletions are deduplicated, and Contains is a linear scan of the list.
        if (!this.entitiesToDelete.Contains(fileName))
        {
          this.entitiesToDelete.Add(fileName);
        }
      }

      public void AddAssocsToDelete(string fileName)
      {
        Log.Debug("HASHING: assoc to delete: " + fileName);
        this.associationsToDelete.Add(fileName);
      }

      public void AddMergeActionsToIgnore(string fileName)
      {
        Log.Debug("HASHING: action to ignore: " + fileName);
        this.mergeActionsToIgnore.Add(fileName);
      }

      public void AddEntitiesToMerge(string fileName)
      {
        Log.Debug("HASHING: action to ignore: " + fileName);
        this.entitiesToMerge.Add(fileName);
      }
    }

    /// <summary>
    /// Ties a bag's lifetime to a using block: Dispose removes the bag's name from the owning bag
    /// collection.
    /// </summary>
    private class ScopeDisposal : IDisposable
    {
      private readonly PatchResultBag patchResultBag;

      private readonly string scopeName;

      public ScopeDisposal(PatchResultBag patchResultBag, string scopeName)
      {
        this.patchResultBag = patchResultBag;
        this.scopeName = scopeName;
      }

      public void Dispose()
      {
        this.patchResultBag.RemoveBag(this.scopeName);
      }
    }
  }
}
