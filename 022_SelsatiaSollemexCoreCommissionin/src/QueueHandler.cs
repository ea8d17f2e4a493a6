/*
 * Runs commissioning items one at a time in arrival order. Enqueue adds an item under syncRoot and
 * starts a drain only if none is running; other callers just add their item and return. Each
 * Dequeue call takes one item, checks that its device still exists, is paired and is online, runs
 * its commissioning, then saves and calls itself for the next item. Configurable items get their
 * configuration triggered unless the result is Success or Suspended. syncRoot guards QueueItems
 * and isDraining, while CurrentItem is written outside the lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Commissioning.Interfaces;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Infrastructure;
using JetBrains.Annotations;
using Prism.Events;

namespace Selsatia.Sollemex.Core.Commissioning;

[UsedImplicitly]
public class QueueHandler : IQueueHandler
{
    private readonly IRepositoryFactory repositoryFactory;

    private readonly IStatefulConnectionPool statefulConnectionPool;

    private readonly IEventAggregator eventAggregator;

    private readonly object syncRoot = new object();

    /// <summary>
    /// True from the Enqueue that starts a drain until a Dequeue finds the queue empty, so at most
    /// one drain runs at a time.
    /// </summary>
    private bool isDraining;

    public QueueHandler(IRepositoryFactory repositoryFactory, IStatefulConnectionPool statefulConnectionPool, IEventAggregator eventAggregator)
    {
        this.repositoryFactory = repositoryFactory;
        this.statefulConnectionPool = statefulConnectionPool;
        this.eventAggregator = eventAggregator;

        QueueItems = new Queue<ICommissioningItemViewModel>();
    }

    public Queue<ICommissioningItemViewModel> QueueItems { get; }

    public ICommissioningItemViewModel CurrentItem { get; private set; }

    /// <inheritdoc />
    public async Task Enqueue(ICommissioningItemViewModel commissioningItem)
    {
        bool startDrain;
        lock (syncRoot)
        {
            QueueItems.Enqueue(commissioningItem);
            // Only the caller that finds isDraining false gets startDrain true. That caller's
            // await covers the whole drain, including items other callers enqueue meanwhile.
            startDrain = !isDraining;
            isDraining = true;
        }

        if (startDrain)
        {
            await Dequeue()
                .ConfigureAwait(false);
        }
    }

    private async Task Dequeue()
    {
        // Cleared first; a new drain starts only once this one finds the queue empty.
        CurrentItem = null;

        ICommissioningItemViewModel item = null;
        var hasItem = false;
        lock (syncRoot)
        {
            // Clearing isDraining in the same lock as the empty check means an Enqueue arriving
            // just after sees false and starts a new drain, so no item is stranded.
            if (QueueItems.Any())
            {
                item = QueueItems.Dequeue();
                hasItem = true;
            }
            else
            {
                isDraining = false;
            }
        }

        if (hasItem)
        {
            try
            {
                // Each item gets its own repository, disposed once that item is finished.
                using (var repository = repositoryFactory.CreateRepository())
                {
                    // A device that fails the checks is skipped without saving, and the finally
                    // block still moves on to the next item.
                    if (DeviceIsStillCommissionable(item, repository))
                    {
                        CurrentItem = item;
                        var resultLevel = await CurrentItem.StartCommissioning()
                            .ConfigureAwait(false);
                        // Any result other than Success or Suspended triggers configuration, but
                        // only for configurable items.
                        if (!new[] { ResultLevel.Success, ResultLevel.Suspended }.Contains(resultLevel))
                        {
                            if (CurrentItem is IConfigurableCommissioningItemViewModel configurableCommissioningItem)
                            {
                                StartConfigurationsAndContinueOnNextQueuedItem(configurableCommissioningItem);
                            }
                        }

                        // Skipped if StartCommissioning throws. In that case the finally block
                        // still drains the rest, and the exception surfaces afterwards.
                        repository.SaveChanges();
                    }
                }
            }
            finally
            {
                // The next item is processed recursively, so the call depth grows by one per
                // queued item.
                await Dequeue()
                    .ConfigureAwait(false);
            }
        }

        // Every level reaches this line after its recursive call returns, unless it is unwinding
        // an exception. Draining N items therefore publishes the event up to N+1 times.
        eventAggregator.GetEvent<CommissioningQueueEmptyEvent>()
            .Publish();
    }

    private void StartConfigurationsAndContinueOnNextQueuedItem(IConfigurableCommissioningItemViewModel configurableCommissioningItem)
    {
        // TriggerConfiguration is called without waiting for a result, so the drain continues at
        // once.
        configurableCommissioningItem.TriggerConfiguration();
    }

    private bool DeviceIsStillCommissionable(ICommissioningItemViewModel working, IRepository repository)
    {
        // Items without a physical device model are rejected without any info message.
        var model = working.GetModel<IPhysicalDeviceModel>();

        if (model != null)
        {
            // The checks run in order: deleted, not paired, offline. The first failure publishes
            // an error info message naming the entity and stops, so GetConnection only ever sees a
            // non-empty DeviceId.
            var dbElement = repository.GetById<IServiceObject>(model.Id);
            if (dbElement == null)
            {
                eventAggregator.GetEvent<SetInfoMessageEvent>()
                    ?.Publish(new(string.Format(Resources.Resources.QueueHandlerDeviceDeleted, model.EntityName), InfoMessageEventLevel.Error));
                return false;
            }

            if (string.IsNullOrEmpty(model.DeviceId))
            {
                eventAggregator.GetEvent<SetInfoMessageEvent>()
                    ?.Publish(new(string.Format(Resources.Resources.QueueHandlerDeviceNotPaired, model.EntityName), InfoMessageEventLevel.Error));
                return false;
            }

            if (statefulConnectionPool.GetConnection(model.DeviceId)
                .IsOffline)
            {
                eventAggregator.GetEvent<SetInfoMessageEvent>()
                    ?.Publish(new(string.Format(Resources.Resources.QueueHandlerDeviceOffline, model.EntityName), InfoMessageEventLevel.Error));
                return false;
            }

            return true;
        }

        return false;
    }
}
