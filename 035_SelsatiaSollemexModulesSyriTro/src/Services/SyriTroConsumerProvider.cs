/*
 * Keeps a dictionary from each function of the open project to a flag read through the read-only
 * sensor-representation investigator. A background task fills it when a project opens; a close
 * event empties it. IsGroupingVisualization blocks until that task has finished, and starts the
 * task itself if no open event has arrived yet. After the first fill, change notifications from
 * the project's function collection add and remove entries.
 */
using System.Collections.Generic;
using Prism.Events;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Mvvm;
using log4net;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;
using System.Collections.Specialized;
using System.Linq;

namespace Selsatia.Sollemex.Modules.SyriTro.Services
{
  /// <summary>
  /// Caches, per function of the open SyriTro project, whether it is shown as a grouped sensor
  /// visualization, and keeps the cache in step with the function collection.
  /// </summary>
  public class SyriTroConsumerProvider : NotifyBindableBase, ISyriTroConsumerProvider
  {
    static readonly ILog Log = EnUsLogManager.GetLogger(typeof(SyriTroConsumerProvider));

    readonly ICurrentProjectProvider currentProjectProvider;
    readonly IFunctionService functionService;
    readonly IObvobexSensorVisualizationParameterReadOnlyInvestigator obvobexSensorVisualizationParameterReadOnlyInvestigator;
    /// <summary>
    /// Keyed by function instance; the value is false where the parameter is missing.
    /// </summary>
    readonly IDictionary<IFunctionModel, bool> consumerCache = new Dictionary<IFunctionModel, bool>();
    /// <summary>
    /// Null until the first open event or query; each open event replaces it with a new task.
    /// </summary>
    Task initializeCache;

    public SyriTroConsumerProvider(
      ICurrentProjectProvider currentProjectProvider,
      IFunctionService functionService,
      IObvobexSensorVisualizationParameterReadOnlyInvestigator obvobexSensorVisualizationParameterReadOnlyInvestigator,
      IEventAggregator eventAggregator)
    {
      this.currentProjectProvider = currentProjectProvider;
      this.functionService = functionService;
      this.obvobexSensorVisualizationParameterReadOnlyInvestigator = obvobexSensorVisualizationParameterReadOnlyInvestigator;

      eventAggregator.GetEvent<OpenedProjectEvent>().Subscribe(InitializeCache);
      eventAggregator.GetEvent<ClosedProjectEvent>().Subscribe(ClearCache);
    }

    public bool IsGroupingVisualization(IFunctionModel consumer)
    {
      // Blocks the caller; an exception thrown inside the task is rethrown here.
      WaitUntilInitializationFinished();

      // Functions not in the cache, including all functions of a non-SyriTro project, count as
      // not grouping.
      return consumerCache.ContainsKey(consumer) && consumerCache[consumer];
    }

    void InitializeCache(OpenProjectEventArgs ignored)
    {
      // A task that is still running from an earlier open is not awaited before the new one
      // starts.
      initializeCache = InitializeAsync();
      initializeCache.ConfigureAwait(false);
    }

    Task InitializeAsync()
    {
      return Task.Run(() =>
      {
        // For projects that are not SyriTro the task completes with an empty cache.
        if (IsSyriTroProject(out var project))
        {
          var functions = functionService.GetFunctions(project);
          if (functions is not null)
          {
            // The cast throws if the returned collection does not implement
            // INotifyCollectionChanged. The observer is registered before the existing functions
            // are added.
            new CollectionObserverFactory().Observe((INotifyCollectionChanged)functions).OnChangeDo(UpdateFunctions).Register(this);
            functions.ForEach(AddFunction);
          }
        }

        return;
      });
    }

    void AddFunction(IFunctionModel consumer)
    {
      if (!consumerCache.ContainsKey(consumer))
      {
        // A missing parameter model or a null Value both store false.
        var isGroupingVisualization = obvobexSensorVisualizationParameterReadOnlyInvestigator.GetIsSensorRepresentation(consumer)?.Value ?? false;
        consumerCache.Add(consumer, isGroupingVisualization);
      }
      else
      {
        // The value stored first is kept and is not evaluated again.
        Log.Debug($"Consumer \"{consumer.LogicalName}\" is already listed.");
      }
    }

    void RemoveFunction(IFunctionModel consumer)
    {
      if (consumerCache.ContainsKey(consumer))
      {
        consumerCache.Remove(consumer);
      }
      else
      {
        // Removing an unknown function only logs; nothing throws.
        Log.Debug($"Consumer \"{consumer.LogicalName}\" is not listed.");
      }
    }

    void UpdateFunctions(NotifyCollectionChangedEventArgs eventArgs)
    {
      switch (eventArgs.Action)
      {
        case NotifyCollectionChangedAction.Add:
          // New items that are not IFunctionModel are dropped by OfType.
          eventArgs.NewItems.OfType<IFunctionModel>().ForEach(AddFunction);
          break;
        // Reset is handled like Remove, but OldItems is normally null on Reset, so nothing is
        // removed then and the cache depends on ClearCache instead.
        case NotifyCollectionChangedAction.Remove:
        case NotifyCollectionChangedAction.Reset:
          eventArgs.OldItems?.OfType<IFunctionModel>().ForEach(RemoveFunction);
          break;
        // Replace and Move end up here and leave the cache unchanged.
        default:
          Log.Debug($"Action \"{eventArgs.Action}\" is not recognized.");
          break;
      }
    }

    bool IsSyriTroProject(out IProjectModel project)
    {
      project = currentProjectProvider.GetCurrentOpenedProject();
      // Returns false for a null project or a non-SyriTro one; the out value may still hold the
      // opened project.
      return project?.SyriTro ?? false;
    }

    void WaitUntilInitializationFinished()
    {
      if (initializeCache is null)
      {
        // Passing null is harmless because the handler ignores its argument.
        InitializeCache(null);
      }

      initializeCache.GetAwaiter().GetResult();
    }

    void ClearCache(SelsatiaEventArgs ignored)
    {
      // initializeCache stays the completed task, so later queries return false at once until the
      // next open event starts a new fill.
      WeakEventListenerCollection.DisposeItemsAndClear();
      consumerCache.Clear();
    }
  }
}
