/*
 * Maps the entity kinds that can be associated with a building location to functions that fetch
 * those entities from a repository. It exposes the mapped kinds and the visible child kinds as
 * static sequences.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Contracts.Buildings
{
    public static partial class VisibleBuildingItemsCollection
    {
        /// <summary>
        /// Built once at type initialization from the dictionary's keys. Only the keys are used, so
        /// no fetch function runs and no cast happens here.
        /// </summary>
        public static IEnumerable<QualifiedName> AssociatedTypes { get; } =
            GetAssociatedTypesDictionary<IBuildingTileViewItemContainerModel>().Select(x => x.Key);

        /// <summary>
        /// Projects each entry of VisibleModels to its ModelUrn; the projection is deferred and
        /// reruns on each enumeration.
        /// </summary>
        public static IEnumerable<QualifiedName> ChildrenTypes { get; } =
            VisibleModels.Select(x => x.ModelUrn);

        /// <summary>
        /// Returns a fresh dictionary on every call, keyed by five entity qualified names. Each
        /// value asks repo.GetAssociatedEntities for the location, using the matching model type.
        /// </summary>
        public static IDictionary<QualifiedName, Func<ILocationModel, IRepository, IObservableCollection<TResult>>> GetAssociatedTypesDictionary<TResult>()
        {
            IObservableCollection<TResult> GetDevices(ILocationModel location, IRepository repo)
            {
                // The double cast through object lets the typed collection be returned as TResult.
                // If the collection does not implement IObservableCollection<TResult>, invoking
                // the function throws InvalidCastException.
                return (IObservableCollection<TResult>)(object)repo.GetAssociatedEntities<IPhysicalDeviceModel>(location, QualifiedName.Device);
            }

            IObservableCollection<TResult> GetFunctions(ILocationModel location, IRepository repo)
            {
                return (IObservableCollection<TResult>)(object)repo.GetAssociatedEntities<IFunctionModel>(location, QualifiedName.Function);
            }

            IObservableCollection<TResult> GetAlarmComponents(ILocationModel location, IRepository repo)
            {
                return (IObservableCollection<TResult>)(object)repo.GetAssociatedEntities<IAlarmComponentModel>(location, QualifiedName.AlarmComponent);
            }

            IObservableCollection<TResult> GetGenericComponents(ILocationModel location, IRepository repo)
            {
                return (IObservableCollection<TResult>)(object)repo.GetAssociatedEntities<IComponentModel>(location, QualifiedName.GenericComponent);
            }

            IObservableCollection<TResult> GetGenericSubComponents(ILocationModel location, IRepository repo)
            {
                return (IObservableCollection<TResult>)(object)repo.GetAssociatedEntities<ISubComponentModel>(location, QualifiedName.GenericSubComponent);
            }

            return new Dictionary<QualifiedName, Func<ILocationModel, IRepository, IObservableCollection<TResult>>>
            {
                {QualifiedName.Device, GetDevices},
                {QualifiedName.Function, GetFunctions},
                {QualifiedName.AlarmComponent, GetAlarmComponents},
                {QualifiedName.GenericComponent, GetGenericComponents},
                {QualifiedName.GenericSubComponent, GetGenericSubComponents}
            };
        }
    }
}
