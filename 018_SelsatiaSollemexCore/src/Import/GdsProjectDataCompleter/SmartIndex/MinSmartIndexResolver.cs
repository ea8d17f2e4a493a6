/*
 * Finds the lowest smart index among the items attached to one location in the open project. It
 * returns null when no project is open, when the location is not in the repository cache, or when
 * no attached item has a non-empty index. Items reached through association getters and items in
 * the location's named child collections are both read from one repository, which is disposed when
 * the lookup ends. The indices are compared by SmartIndex's own ordering.
 */
namespace Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.SmartIndex
{
    using System.Linq;
    using Contracts;
    using Contracts.Buildings;
    using ConfigurationServiceClient.Contracts;
    using Interfaces.Import.GdsProjectDataCompleter.SmartIndex;
    using Universal;
    using Universal.Collections;

    public class MinSmartIndexResolver : IMinSmartIndexResolver
    {
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IRepositoryFactory repositoryFactory;

        public MinSmartIndexResolver(ICurrentProjectProvider currentProjectProvider, IRepositoryFactory repositoryFactory)
        {
            this.currentProjectProvider = currentProjectProvider;
            this.repositoryFactory = repositoryFactory;
        }

        public string GetMinSmartIndex(string entityId)
        {
            string minSmartIndex = null;
            if(currentProjectProvider.IsProjectOpen())
            {
                using (var repo = repositoryFactory.CreateRepository())
                {
                    var location = repo.GetCachedModelById<ILocationModel>(entityId);
                    if (location != null)
                    {
                        // Each dictionary value is a getter that takes the location and the
                        // repository and returns associated models; all the results are flattened
                        // into one array.
                        var visibleLocationElements = VisibleBuildingItemsCollection.GetAssociatedTypesDictionary<IOrderedModel>()
                            .SelectMany(getAssociations => getAssociations.Value(location, repo)).ToArray();
                        // A child collection that is missing comes back as null, so an empty
                        // collection stands in for it and SelectMany does not fail.
                        var contLoc = VisibleBuildingItemsCollection.ChildrenTypes
                            .SelectMany(nameOfVisibleLocationElement => repo.GetChildCollection<IOrderedModel>(location, nameOfVisibleLocationElement) ?? new SelsatiaObservableCollection<IOrderedModel>()).ToArray();
                        // Each index is wrapped in a read-only SmartIndex whose setter does
                        // nothing, only so that Min can compare them. On an empty sequence Min
                        // returns null, and the null-conditional then keeps the result null.
                        minSmartIndex = visibleLocationElements.Concat(contLoc)
                            .Where(locationElement => !string.IsNullOrEmpty(locationElement.SmartIndex))
                            .Select(orderedModel => new SmartIndex(()=>orderedModel.SmartIndex, _ => { }))
                            .Min()?.Value;
                    }
                }
            }

            return minSmartIndex;
        }
    }
}
