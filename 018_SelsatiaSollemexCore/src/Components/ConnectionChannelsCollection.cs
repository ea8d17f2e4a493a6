/*
 * Keeps an observable list of channel entries for a component subtree. It gathers the channels
 * tied to used channel references whose parent is the component, and the references that point at
 * one of the component's own channels. It does the same, recursively, for each child component.
 * The list is built once through the base constructor, using a short-lived repository. After that,
 * an observer on the used-reference collection rebuilds the whole set on every change and
 * reconciles the list, first adding new entries and then removing stale ones.
 */
namespace Selsatia.Sollemex.Core.Components;

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;

using log4net;

public class ConnectionChannelsCollection : SelsatiaObservableCollection<IChannelSimpleModel>, IConnectionChannelsCollection
{
    /// <summary>
    /// Written to only when a stale entry cannot be removed during reconciliation.
    /// </summary>
    private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ConnectionChannelsCollection));

    /// <summary>
    /// Root of the subtree, reused by every rebuild.
    /// </summary>
    private readonly IComponentModelBase originModel;

    private readonly IRepositoryFactory repositoryFactory;
    
    /// <summary>
    /// This collection is both the source of references and the collection being observed.
    /// </summary>
    private readonly IUsedChannelRefCollection usedChannelRefCollection;

    public ConnectionChannelsCollection(IComponentModelBase originModel, IRepositoryFactory repositoryFactory, IUsedChannelRefCollection usedChannelRefCollection) 
        : base(CreateCollection(originModel, repositoryFactory, usedChannelRefCollection))
    {
        this.originModel = originModel;
        this.repositoryFactory = repositoryFactory;
        this.usedChannelRefCollection = usedChannelRefCollection;

        // The initial set is built in the base-constructor call, before any field is assigned, so
        // the static builder takes everything as arguments. The observer is registered only after
        // the fields are set, because UpdateCollection reads them.
        new CollectionObserverFactory()
            .Observe(usedChannelRefCollection)
            .OnChangeDo(this.UpdateCollection)
            .Register(this);
    }

    private static IEnumerable<IChannelSimpleModel> CreateCollection(
        IComponentModelBase originModel, 
        IRepositoryFactory repositoryFactory, 
        IUsedChannelRefCollection usedChannelRefCollection)
    {
        // The repository is disposed when this method returns. The inner builder has already
        // materialized each part with ToArray, so the lazy Distinct result no longer needs it.
        using var repository = repositoryFactory.CreateRepository();

        return CreateCollection(originModel, repository, usedChannelRefCollection);
    }

    private static IEnumerable<IChannelSimpleModel> CreateCollection(
        IComponentModelBase originModel,
        IRepository repository, 
        IUsedChannelRefCollection usedChannelRefCollection)
    {
        // Each reference is resolved to its single associated channel. SingleOrDefault throws if a
        // reference has more than one associated channel.
        var refChannels = GetAssocitatedChannelsFromComponentReferences(originModel, repository, usedChannelRefCollection).Cast<IChannelSimpleModel>().ToArray();
        var originChannels = GetReferenceChannelsAssociatedToAnyOriginChildChannel(originModel, repository, usedChannelRefCollection).ToArray();
        // One repository is shared across the whole recursion, whose depth follows the component
        // nesting.
        var childChannels = GetChildComponents(originModel, repository).SelectMany(child => CreateCollection(child, repository, usedChannelRefCollection)).ToArray(); // recursive.

        // Distinct uses the default equality, so an entry reached through several paths appears
        // once. For example, channel C found both under the root and under a child is kept once.
        return refChannels.Concat(originChannels).Concat(childChannels).Distinct();
    }

    private static IEnumerable<IChannelModel> GetAssocitatedChannelsFromComponentReferences(
        IComponentModelBase originModel, IRepository repository, IUsedChannelRefCollection usedChannelRefCollection)
    {
        return usedChannelRefCollection
            .Where(reference => (repository.GetParent<IComponentModelBase>(reference)?.Equals(originModel)) ?? false)
            .Select(reference => repository.GetAssociatedEntities<IChannelModel>(reference, QualifiedName.ChannelRefAndChannelAssociation)?.SingleOrDefault())
            .Where(channel => channel != null);
    }

    private static IEnumerable<IChannelSimpleModel> GetReferenceChannelsAssociatedToAnyOriginChildChannel(
        IComponentModelBase originModel, IRepository repository, IUsedChannelRefCollection usedChannelRefCollection)
    {
        // A null child collection counts as empty. The array is built once so that Contains does
        // not query the repository again for every reference.
        var originChannels = repository.GetChildCollection<IChannelModel>(originModel, QualifiedName.Channels)?.ToArray() ?? Array.Empty<IChannelModel>();
        return usedChannelRefCollection.Where(reference => originChannels.Contains(repository.GetAssociatedEntities<IChannelModel>(reference, QualifiedName.ChannelRefAndChannelAssociation)?.SingleOrDefault()));
    }

    private static IEnumerable<IComponentModelBase> GetChildComponents(IComponentModelBase originModel, IRepository repository)
    {
        return repository.GetChildCollection<IComponentModelBase>(originModel, QualifiedName.Components)?.ToArray() ?? Array.Empty<IComponentModelBase>();
    }

    /// <summary>
    /// The event arguments are ignored: any kind of change triggers a full rebuild.
    /// </summary>
    private void UpdateCollection(NotifyCollectionChangedEventArgs ignored)
    {
        using var repository = this.repositoryFactory.CreateRepository();

        var updatedTargets = CreateCollection(this.originModel, repository, this.usedChannelRefCollection).ToArray();

        // Add runs before remove. With current {A,B} and updated {B,C}, C is added to give
        // {A,B,C}, and then A is removed.
        this.AddTargets(updatedTargets);
        this.RemoveTargets(updatedTargets);
    }

    private void AddTargets(IEnumerable<IChannelSimpleModel> updatedTargets)
    {
        // Snapshots are taken so that AddRange does not change the sequence being compared.
        this.AddRange(this.MissingTargets(this.ToArray(), updatedTargets.ToArray()));
    }

    private void RemoveTargets(IEnumerable<IChannelSimpleModel> updatedTargets)
    {
        // Both sides are snapshotted first, so removing items does not disturb this enumeration.
        foreach (var target in this.MissingTargets(updatedTargets.ToArray(), this.ToArray()))
        {
            if (!this.Remove(target))
            {
                Log.Error($"The connection target {target.Id.Id} could not be removed from used connection target collection.");
            }
        }
    }

    /// <summary>
    /// Yields the items of greaterCollection that minorCollection lacks, using Contains equality.
    /// Despite the parameter names, either array may be the larger one.
    /// </summary>
    private IEnumerable<IChannelSimpleModel> MissingTargets(IChannelSimpleModel[] minorCollection, IChannelSimpleModel[] greaterCollection)
    {
        foreach (var target in greaterCollection)
        {
            if (!minorCollection.Contains(target))
            {
                yield return target;
            }
        }
    }
}
