/*
 * Collects the undo entries added to the current project's undo stack while commissioning runs, so
 * they can later be undone or deleted. The constructor resets state through Setup and then
 * subscribes to the stack's collection-changed events, and each Add notification appends the new
 * models to a local list. UndoCommissioningChanges replays the undoable entries in reverse order
 * and sets UndoExecuted. Once that flag is set, RemoveCommissioningUndoEntries deletes every
 * collected entry instead of only those keyed "ChangeLogInvisibleCommissioning". Dispose undoes
 * the changes first when the commissioning result is a warning, then stops observing and deletes
 * the entries.
 */
using Selsatia.Sollemex.Core.Commissioning.Interfaces;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.UndoRedo;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Types;

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Selsatia.Sollemex.Core.Commissioning.Models
{
  /// <summary>
  /// Implements <see cref="ICommissioningUndoService"/> to undo changes after a project commissioning mode
  /// </summary>
  internal class CommissioningUndoService : ICommissioningUndoService, IWeakEventListenerHost
  {
	  #region Fields

	  private readonly IRepositoryFactory repositoryFactory;

	  private readonly IUndoRedoOperation undoRedoOperation;

	  private readonly ICommissioningResult commissioningResult;

	  /// <summary>
	  /// Entries seen on the undo stack since the last Setup. Setup replaces this list and
	  /// ClearEntriesMidCommissioning empties it.
	  /// </summary>
	  private IList<IUndoRedoModel> undoEntries = new List<IUndoRedoModel>();

	  private bool disposed;

	  #endregion

	  #region Properties

	  /// <summary>
	  /// Holds the subscription registered in the constructor. StopObserving disposes and clears
	  /// it, so later stack changes are no longer collected.
	  /// </summary>
	  public WeakEventListenerCollection WeakEventListenerCollection { get; } = new WeakEventListenerCollection();

	  #endregion

	  #region Constructions

	  public CommissioningUndoService(IRepositoryFactory repositoryFactory,
		  IUndoRedoOperation undoRedoOperation,
		  ICurrentProjectProvider currentProjectProvider,
		  ICommissioningResult commissioningResult)
	  {
		  this.repositoryFactory = repositoryFactory;
		  this.undoRedoOperation = undoRedoOperation;
		  this.commissioningResult = commissioningResult;

		  Setup();

		  // The subscription is made after Setup, so notifications land in the fresh list. The
		  // observed collection is the undo stack child of the currently opened project.
		  new CollectionObserverFactory()
			  .Observe(repositoryFactory
				  ?.CreateRepository()
				  ?.GetChildCollection<IUndoRedoModel>(currentProjectProvider?.GetCurrentOpenedProject(), QualifiedName.UndoStack)
					  as INotifyCollectionChanged)
			  .OnChangeDo(OnUndoEntriesChanged)
			  .Register(this);
	  }

	  #endregion

	  #region ICommissioningUndoService Members

	  /// <inheritdoc/>
	  public IEnumerable<IUndoRedoModel> Entries => undoEntries;

	  /// <inheritdoc/>
	  public bool UndoExecuted { get; private set; }

	  /// <inheritdoc/>
	  public void UndoCommissioningChanges()
	  {
		  // Reverse makes the most recently added entry run first. For example, entries A, B and C
		  // are undone as C, B, A, and any entry whose Undoable is false is skipped.
		  foreach (var undoEntry in undoEntries?.Where(entry => entry.Undoable)?.Reverse())
		  {
			  undoRedoOperation?.Execute(undoEntry);
		  }

		  UndoExecuted = true;
	  }

	  /// <inheritdoc/>
	  public void RemoveCommissioningUndoEntries()
	  {
		  using (var repo = repositoryFactory.CreateRepository())
		  {
			  // With UndoExecuted true, every collected entry matches the filter and is deleted.
			  // Otherwise only the entries with this key are deleted.
			  foreach (var entry in undoEntries.Where(entry => UndoExecuted || entry.Key == "ChangeLogInvisibleCommissioning"))
			  {
				  repo.DeleteAndSave(entry);
			  }
		  }

		  StopObserving();
	  }

	  /// <inheritdoc/>
	  public void ClearEntriesMidCommissioning()
	  {
		  using (var repo = repositoryFactory.CreateRepository())
		  {
			  foreach (var entry in undoEntries.Where(entry => entry.Key == "ChangeLogInvisibleCommissioning"))
			  {
				  repo.DeleteAndSave(entry);
			  }
		  }

		  // Observation keeps running after the clear, so entries added later are still collected.
		  undoEntries.Clear();
	  }

	  /// <inheritdoc/>
	  public void Setup()
	  {
		  undoEntries = new List<IUndoRedoModel>();
		  UndoExecuted = false;
	  }

	  #endregion

	  #region IDisposable Members

	  /// <inheritdoc/>
	  public void Dispose()
	  {
		  Dispose(true);
	  }

	  #endregion

	  #region Protected Members

	  /// <summary>
	  /// Defines the method that releases resources held by this instance.
	  /// </summary>
	  /// <param name="disposing">Determines whether this method is called from the IDisposable.Dispose implementation.</param>
	  private void Dispose(bool disposing)
	  {
		  if (disposed)
			  return;

		  if (disposing)
		  {
			  // The undo runs before RemoveCommissioningUndoEntries, so UndoExecuted is already
			  // set when its filter is evaluated. After a warning result, every collected entry is
			  // therefore deleted.
			  CheckCommissioningStatus();
			  StopObserving();
			  RemoveCommissioningUndoEntries();
		  }

		  disposed = true;
	  }

	  #endregion

	  #region Private Members

	  private void CheckCommissioningStatus()
	  {
		  if (commissioningResult?.Status?.Status == ResultLevel.Warning)
		  {
			  UndoCommissioningChanges();
		  }
	  }

	  private void AddUndoEntry(IUndoRedoModel entry)
	  {
		  if (entry is null)
			  return;

		  undoEntries.Add(entry);
	  }

	  private void StopObserving()
	  {
		  WeakEventListenerCollection?.DisposeItemsAndClear();
	  }

	  private void OnUndoEntriesChanged(NotifyCollectionChangedEventArgs obj)
	  {
		  // Notifications that arrive after disposal are ignored.
		  if (disposed)
			  return;

		  // Only Add actions are collected. Removals, replacements and resets on the stack leave
		  // the local list unchanged.
		  if (obj.Action == NotifyCollectionChangedAction.Add)
		  {
			  foreach (var newEntry in obj.NewItems)
			  {
				  // Items that are not IUndoRedoModel become null here and are dropped by
				  // AddUndoEntry.
				  AddUndoEntry(newEntry as IUndoRedoModel);
			  }
		  }
	  }

	  #endregion
  }
}
