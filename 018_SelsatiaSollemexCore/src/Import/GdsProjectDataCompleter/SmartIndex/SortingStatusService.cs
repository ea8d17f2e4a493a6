/*
 * Decides, for one location entry, whether its sorting needs attention and which smart index is
 * the smallest. When the import merges into the current project, SortingChangeDetector reports a
 * change if an association to the location was added or if the shared items of the last
 * commissioning and the app are in a different order. Only then is the minimum smart index
 * resolved. Otherwise SmartIndexCollisionPatcher gathers the smart indices of the location's
 * children and associations, and reports a collision when any value occurs more than once. Both
 * helpers are created lazily, so only the branch actually taken is built.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using IEntry = Selsatia.Sollemex.Core.Contracts.Import.IEntry;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Interfaces.Import.GdsProjectDataCompleter.SmartIndex;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;
using Selsatia.Sollemex.Universal.Types;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.SmartIndex
{
    using SmartIndex = Selsatia.Sollemex.Universal.SmartIndex;

    internal class SortingStatusService : ISortingStatusService
    {
        /// <summary>
        /// Association types whose smart indices are collected as the location's own assignments in
        /// SmartIndexCollisionPatcher.
        /// </summary>
        public static readonly IList<QualifiedName> LocationAssociationsNotVisibleInApp = new[] { QualifiedName.ExtensionBuilding, QualifiedName.ExtensionRoom, QualifiedName.ExtensionChannel, QualifiedName.ExtensionFunction };

        private readonly IMinSmartIndexResolver smartIndexResolver;
        private readonly IImportContext context;
        private readonly Lazy<ISortingChangeDetector> sortingChangeDetector;
        private readonly Lazy<ISmartIndexCollisionPatcher> smartIndexCollisionPatcher;

        public SortingStatusService(IEnumerable<IEntry> deviceEntries, IMinSmartIndexResolver smartIndexResolver, IImportContext context, Func<IEntityRetriever, ISortingChangeDetector> createSortingChangeDetector, Func<IEnumerable<IEntry>, ISmartIndexCollisionPatcher> createSmartIndexCollisionPatcher, IRuntimeScope scope)
        {
            this.smartIndexResolver = smartIndexResolver;
            this.context = context;
            this.smartIndexCollisionPatcher = new Lazy<ISmartIndexCollisionPatcher>(() => createSmartIndexCollisionPatcher(deviceEntries));
            this.sortingChangeDetector = new Lazy<ISortingChangeDetector>(() => createSortingChangeDetector?.Invoke(scope.Resolve<IEntityRetriever>()));
        }

        public ISortingStatus Execute(IEntry location)
        {
            // A null context counts as not merging, so it falls through to the collision check.
            if (context?.IsMergingIntoCurrentProject ?? false)
            {
                // The minimum index is resolved only when a change is detected; otherwise it stays
                // null and the status flag is false.
                var minSmartIndex = sortingChangeDetector.Value.Check(location) ?
                    smartIndexResolver.GetMinSmartIndex(location?.GetEntityId()) : null;
                // The flag is true only when a non-empty minimum index was resolved, so a detected
                // change without a resolvable index still reports false.
                return new SortingStatus(!string.IsNullOrEmpty(minSmartIndex), minSmartIndex);
            }

            return smartIndexCollisionPatcher.Value.Execute(location);
        }

        internal interface ISmartIndexCollisionPatcher
        {
            ISortingStatus Execute(IEntry location);
        }

        internal interface ISortingChangeDetector
        {
            bool Check(IEntry location);
        }

        internal class SortingChangeDetector : ISortingChangeDetector
        {
            private readonly IEntityRetriever entityRetriever;
            private readonly IAssociationIdentityFactory associationIdentityFactory;
            private readonly ISortingSnapshotService sortingProvider;
            private readonly IRepository repository;
            private readonly IMergeActionReadonlyList mergeActions;
            private readonly IAssociationModifications assocModifications;

            public SortingChangeDetector(IEntityRetriever entityRetriever, IAssociationIdentityFactory associationIdentityFactory, IRuntimeScope runtimeScope, IPatchResultBag patchResultBag)
            {
                this.entityRetriever = entityRetriever;
                this.associationIdentityFactory = associationIdentityFactory;
                this.repository = runtimeScope?.Resolve<IRepository>();
                this.mergeActions = runtimeScope?.Resolve<IMergeActionReadonlyList>();
                this.sortingProvider = runtimeScope?.Resolve<ISortingSnapshotService>();
                this.assocModifications = runtimeScope?.Resolve<IAssociationModifications>();
            }

            /// <summary>
            /// The order check runs only when no added association was found.
            /// </summary>
            public bool Check(IEntry location) => AnyNewFunctionToLocationAssociation(location) || CheckOrder(location);

            /// <summary>
            /// Returns true as soon as an ExtensionLocation association is either marked AddAssoc
            /// in the merge actions or recorded as AddedByGds in the association modifications.
            /// </summary>
            private bool AnyNewFunctionToLocationAssociation(IEntry location)
            {
                foreach (var assocEntry in entityRetriever.GetAssociationsAssociatedWith(location, QualifiedName.ExtensionLocation))
                {
                    // A null merge action means none is registered for this key, and the
                    // modification check below still applies.
                    var mergeAction = mergeActions[assocEntry.Key];
                    if (mergeAction != null)
                    {
                        if (mergeAction.ActionType.Equals(ActionType.AddAssoc))
                        {
                            return true;
                        }
                    }

                    var identity = associationIdentityFactory.Create(assocEntry);
                    if (assocModifications?.Contains(identity) == true && assocModifications[identity] == AssociationModification.AddedByGds)
                    {
                        return true;                        
                    }
                }

                return false;
            }

            /// <summary>
            /// Compares the relative order of the items found in both the last commissioning and
            /// the app. Example: last commissioning sorted [A, B, C] and app [B, A, D] reduce to
            /// [A, B] and [B, A]; index 0 holds A against B, so the result is true.
            /// </summary>
            private bool CheckOrder(IEntry location)
            {
                var lastCommissioningItems = GetLocatableLastCommissioningItems(location);
                var appItems = GetLocatableAppItems(location);

                // Despite the name, the filter keeps the items whose ObjectId also occurs in the
                // other list, so items present on only one side are left out of the order
                // comparison.
                var addedAndDeletedLastCommissioningItems = FilterAddedAndDeletedItems(lastCommissioningItems, appItems).ToList();
                var addedAndDeletedAppItems = FilterAddedAndDeletedItems(appItems, lastCommissioningItems).ToList();

                for (var i = 0; i < addedAndDeletedLastCommissioningItems.Count(); i++)
                {
                    var lastCommissioningItem = addedAndDeletedLastCommissioningItems[i];
                    var appItem = addedAndDeletedAppItems[i];
                    if (lastCommissioningItem.ObjectId != appItem.ObjectId)
                    {
                        return true;
                    }
                }

                return false;
            }

            private IList<ISortableLocatableItem> GetLocatableAppItems(IEntry location) => GetLocatableItems(sortingProvider.GetAppEntities(location.Key));

            private IList<ISortableLocatableItem> GetLocatableLastCommissioningItems(IEntry location) => GetLocatableItems(sortingProvider.GetLastCommissioningEntities(location.Key));

            /// <summary>
            /// Keeps only location or function items with a cached service object, ordered by
            /// SortIndex, so that the positions compared in CheckOrder reflect sort order.
            /// </summary>
            private IList<ISortableLocatableItem> GetLocatableItems(IEnumerable<ISortableLocatableItem> items)
            {
                return items.Where(IsSortableInApp).OrderBy(item => item.SortIndex).ToList();
            }

            /// <summary>
            /// Treats items as equal by ObjectId alone; a null item never equals anything, and a
            /// null ObjectId hashes to 0.
            /// </summary>
            private class CheckObjectId : IEqualityComparer<ISortableLocatableItem>
            {
                public bool Equals(ISortableLocatableItem x, ISortableLocatableItem y)
                {
                    if (x == null || y == null)
                    {
                        return false;
                    }

                    return x.ObjectId == y.ObjectId;
                }

                public int GetHashCode(ISortableLocatableItem obj)
                {
                    if (obj.ObjectId == null)
                    {
                        return 0;
                    }

                    return obj.ObjectId.GetHashCode();
                }
            }

            private IEnumerable<ISortableLocatableItem> FilterAddedAndDeletedItems(IEnumerable<ISortableLocatableItem> source, IEnumerable<ISortableLocatableItem> other)
            {
                // Intersect yields distinct matches in the source's order, which preserves the
                // SortIndex order set by GetLocatableItems.
                return source.Intersect(other, new CheckObjectId());
            }
            
            private bool IsSortableInApp(ISortableLocatableItem lastCommissioningItem)
            {
                // Items whose ObjectId has no cached service object are excluded from sorting.
                var serviceObject = repository.GetCachedModelById<IServiceObject>(lastCommissioningItem.ObjectId);

                return serviceObject != null && CheckModel(serviceObject);
            }

            private bool CheckModel(IServiceObject model)
            {
                if (model is ILocationModel || model is IFunctionModel)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Reports a collision when a smart index of the location's own assignments equals another
        /// collected smart index.
        /// </summary>
        internal class SmartIndexCollisionPatcher : ISmartIndexCollisionPatcher
        {
            private readonly Lazy<ISortableAppItemsRetriever> sortableAppItemsRetriever;

            public SmartIndexCollisionPatcher(Func<IEnumerable<IEntry>, ISortableAppItemsRetriever> itemsRetriever, IEnumerable<IEntry> deviceEntries)
            {
                // The retriever is created on first use from the device entries captured at
                // construction.
                sortableAppItemsRetriever = new Lazy<ISortableAppItemsRetriever>(() => itemsRetriever?.Invoke(deviceEntries));
            }

            public ISortingStatus Execute(IEntry location)
            {
                // Assignments are the location's associations of the types not visible in the app
                // whose target href occurs in the location's file name.
                var locationAssigments = GetSmartIndices(location, LocationAssociationsNotVisibleInApp)?.ToList();
                // Collects each child's SmartIndex node value together with the location's
                // associations of the types sortable in the app.
                var smartIndices = sortableAppItemsRetriever?.Value?.GetChildren(location)
                                       .Select(child => new SmartIndex(() => (string)child.GetNode("SmartIndex"), _ => { }))
                                       .Concat(GetSmartIndices(location, SortableAppItemsCollection.AssociatedTypes))
                                       .ToList();

                // With nothing on either side there is nothing to compare, so no collision and no
                // minimum are reported.
                if (smartIndices.IsEmpty() || locationAssigments.IsEmpty())
                {
                    return new SortingStatus(false, null);
                }

                // Every value is counted across both lists, so a duplicate within one list also
                // counts; for example, child indices "1" and "2" with assignments "2" and "3" give
                // "2" twice, which is a collision.
                bool hasCollision = smartIndices.Concat(locationAssigments).GroupBy(index => index.Value).Any(group => group.Count() > 1);
                // The minimum is taken over the assignments only, using SmartIndex's own ordering.
                var minSmartIndex = locationAssigments.Min().Value;

                return new SortingStatus(hasCollision, minSmartIndex);
            }

            private static SmartIndex ToSmartIndex(IAssocEntry assocEntry)
            {
                // The value is read from the association source's SortIndex when requested, and
                // the second delegate does nothing.
                return new SmartIndex(() => assocEntry?.Source?.SortIndex, _ => { });
            }

            private IEnumerable<SmartIndex> GetSmartIndices(IEntry location, IEnumerable<QualifiedName> qualifiedNames)
            {
                // Only associations whose target href is contained in the location's file name are
                // kept.
                return sortableAppItemsRetriever?.Value?.GetAssociations(location, qualifiedNames).Where(entry => location.FileName.Contains(entry.Target.Href)).Select(ToSmartIndex);
            }
        }
    }
}
