/*
 * Removes scene datapoint references from a channel's XML when the referenced datapoint view will
 * not exist after the merge. Such a view is neither in the repository's cached models nor being
 * added by an AddEntity merge action. Execute edits the entry in place and reports whether
 * anything was removed, leaving persistence to the caller.
 */
namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.CleanUp.FunctionScenes
{
    using System.Linq;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Commissioning;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Commissioning;
    using Selsatia.Sollemex.Core.Contracts.Import;
    using Selsatia.Sollemex.Universal.Interfaces;
    using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

    internal class DatapointRefCleanupService : IDatapointRefCleanupService
    {
        private readonly IRepository repository;
        private readonly IMergeActionReadonlyList mergeActions;
        private readonly IEntityRetriever entityRetriever;

        public DatapointRefCleanupService(IRuntimeScope scope)
        {
            this.repository = scope.Resolve<IRepository>();
            this.mergeActions = scope.Resolve<IMergeActionReadonlyList>();
            this.entityRetriever = scope.Resolve<IEntityRetriever>();
        }

        public bool Execute(IXmlEntry xmlEntry)
        {
            bool anyDatapointsRemoved = false;
            // ToArray snapshots the nodes, so calling Remove inside the loop does not alter the
            // sequence being walked.
            foreach (var datapointRef in xmlEntry.GetNodes(XmlConstants.SceneDataPoint).ToArray())
            {
                // A reference without an EntityId attribute passes a null id to the availability
                // check.
                if (this.DatapointRefAvailableAfterMerge(datapointRef.Attribute(XmlConstants.EntityId)?.Value) == false)
                {
                    datapointRef.Remove();
                    anyDatapointsRemoved = true;
                }
            }

            return anyDatapointsRemoved;
        }

        private bool DatapointRefAvailableAfterMerge(string id)
        {
            // The repository cache is checked first, and the merge-action lookup runs only for ids
            // not already present.
            if (this.DatapointViewExists(id) || this.DatapointViewAddedByGds(id))
            {
                return true;
            }

            return false;
        }

        private bool DatapointViewExists(string id)
        {
            return this.repository.GetCachedModelById<IServiceObject>(id) != null;
        }

        private bool DatapointViewAddedByGds(string id)
        {
            IKey key = this.entityRetriever.GetBy(id).Key;

            IMergeAction mergeAction = this.mergeActions[key];
            // A view with no merge action, or with any action other than AddEntity, counts as not
            // added.
            if (mergeAction == null)
            {
                return false;
            }

            return mergeAction.ActionType == ActionType.AddEntity;
        }
    }
}
