/*
 * Gathers, for every element of a converted project that carries reference ids, a map from that
 * element's id to those ids. It then passes the map, together with the already-created service
 * objects and the injected association operations, on to connection creation inside a repository
 * scope. Once the connections are made, any ordered association operations have their caches
 * cleared before the repository is disposed.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.ProjectCreation;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Core.Project.ProjectCreation
{
    public partial class AssociationCreationOperation : IAssociationCreationOperation
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(AssociationCreationOperation));

        private readonly IEnumerable<ICreateAssociationOperation> createAssociationOperations;

        private readonly IRepositoryFactory repositoryFactory;

        public AssociationCreationOperation(
            IEnumerable<ICreateAssociationOperation> createAssociationOperations,
            IRepositoryFactory repositoryFactory)
        {
            this.repositoryFactory = repositoryFactory;
            this.createAssociationOperations = createAssociationOperations;
        }

        public void EnsureConnections(IProject convertedProject,
            IDictionary<int, IServiceObject> createdObjects,
            IRepository repo)
        {
            using (var roRepo = repositoryFactory.CreateRepository(repo))
            {
                // Steps run innermost first: reference ids are collected from the project, then
                // combined with the created objects, and the result is handed on with the
                // association operations.
                CreateConnections(roRepo, CollectConnectionObjects(createdObjects, CollectDirectConnections(convertedProject)), this.createAssociationOperations);
                // This runs inside the using block, so caches are cleared while the scoped
                // repository is still open.
                ClearOperationsCache();
            }
        }

        private static IDictionary<int, IEnumerable<int>> CollectDirectConnections(IProject project)
        {
            return CollectConnections(project);
        }

        private static IDictionary<int, IEnumerable<int>> CollectConnections(IProject project)
        {
            var result = new Dictionary<int, IEnumerable<int>>();

            // Only top-level typed elements and devices are enumerated here; nested elements are
            // reached through the recursion in HandleReferencesHost.
            project.TypedElements.ForEach(typedElement => HandleReferencesHost(typedElement, result));
            project.Devices.ForEach(device => HandleReferencesHost(device, result));

            return result;
        }

        private static void HandleReferencesHost(
            IReferencesHost referencesHost,
            IDictionary<int, IEnumerable<int>> result)
        {
            // A host with no reference ids is not recorded, but its children below are still
            // visited. For example, a device with id 7 and RefIds {12, 15} yields the entry 7 →
            // {12, 15}.
            if (referencesHost.RefIds.Any())
            {
                // The host must also be an IEntityItemBase or the cast throws, and a second host
                // with the same Id makes Add throw.
                result.Add(((IEntityItemBase)referencesHost).Id, referencesHost.RefIds);
            }

            // These type checks are not exclusive, so a host that matches several of them has all
            // matching child collections walked.
            if (referencesHost is ITypedElement typedHost)
            {
                typedHost.TypedElements.ForEach(item => HandleReferencesHost(item, result));
            }

            if (referencesHost is IDevice device)
            {
                device.Components.ForEach(item => HandleReferencesHost(item, result));
                device.Functions.ForEach(item => HandleReferencesHost(item, result));
                // Channels themselves are not recorded; only the datapoints inside each channel
                // are treated as reference hosts.
                device.Channels.ForEach(item => item.Datapoints.ForEach(datapoint => HandleReferencesHost(datapoint, result)));
            }

            if (referencesHost is IComponent dp)
            {
                dp.SubComponents.ForEach(item => HandleReferencesHost(item, result));
            }
        }

        private void ClearOperationsCache()
        {
            // Only operations that implement the ordered interface expose a cache; other
            // association operations are left untouched.
            foreach (var createOrderedAssociationOperation in this.createAssociationOperations.OfType<ICreateOrderedAssociationOperation>())
            {
                createOrderedAssociationOperation.ClearCache();
            }
        }
    }
}
