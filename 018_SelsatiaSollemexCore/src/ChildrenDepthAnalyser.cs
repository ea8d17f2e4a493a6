namespace Selsatia.Sollemex.Core
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Buildings;
    using Selsatia.Sollemex.Core.Interfaces;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Buildings.Models;
    using Selsatia.Sollemex.Universal.Types;

    public class ChildrenDepthAnalyser : IChildrenDepthAnalyser
    {
        private IRepositoryFactory repositoryFactory;

        public ChildrenDepthAnalyser(IRepositoryFactory repositoryFactory)
        {
            this.repositoryFactory = repositoryFactory;
        }

        /// <summary>
        /// Returns 0 for an object without location children. Otherwise it returns 1 plus the
        /// deepest child's depth, so a building with one floor holding one room yields 2. Each
        /// recursion level opens its own repository and disposes it when that level finishes.
        /// </summary>
        public int GetDepth(IServiceObject model)
        {
            var depth = 0;
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                // Only children in the Location collection count, and a null collection is treated
                // like an empty one.
                var childrenCollection = repository.GetChildCollection<ILocationModel>(
                    model,
                    QualifiedName.Location);

                if (childrenCollection != null)
                {
                    foreach (ILocationModel childModel in childrenCollection)
                    {
                        var currentDepth = 1 + this.GetDepth(childModel);

                        if (currentDepth > depth)
                        {
                            depth = currentDepth;
                        }
                    }
                }
            }

            return depth;
        }
    }
}
