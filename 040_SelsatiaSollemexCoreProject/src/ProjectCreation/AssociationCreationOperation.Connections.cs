using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.ProjectCreation;

namespace Selsatia.Sollemex.Core.Project.ProjectCreation
{
    public partial class AssociationCreationOperation
    {
        /// <summary>
        /// Maps each converted reference (element id to referenced ids) onto the objects created for
        /// those ids; references to ids that created nothing are left out.
        /// </summary>
        private static IEnumerable<KeyValuePair<IServiceObject, IServiceObject>> CollectConnectionObjects(
            IDictionary<int, IServiceObject> createdObjects,
            IDictionary<int, IEnumerable<int>> connections)
        {
            return connections
                .Where(connection => createdObjects.ContainsKey(connection.Key))
                .SelectMany(connection => connection.Value
                    .Where(createdObjects.ContainsKey)
                    .Select(refId => new KeyValuePair<IServiceObject, IServiceObject>(createdObjects[connection.Key], createdObjects[refId])))
                .ToArray();
        }

        /// <summary>
        /// Hands each pair to the first association operation that can associate it.
        /// </summary>
        private static void CreateConnections(
            IRepository repository,
            IEnumerable<KeyValuePair<IServiceObject, IServiceObject>> connections,
            IEnumerable<ICreateAssociationOperation> operations)
        {
            foreach (var connection in connections)
            {
                var operation = operations.FirstOrDefault(candidate => candidate.CanAssociate(connection.Key, connection.Value));
                if (operation == null)
                {
                    Log.Warn($"No association could be created between {connection.Key?.Id} and {connection.Value?.Id}.");
                    continue;
                }

                operation.Associate(repository, connection.Key, connection.Value);
            }
        }
    }
}
