namespace Sollemex.LogicModule.Editor.Controller
{
    using System.Collections.Generic;
    using System.Linq;

    using Sollemex.LogicModule.Editor.Engine;
    using Sollemex.LogicModule.Editor.Models;

    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.Core.Contracts.Navigation;
    using Selsatia.Sollemex.Core.Navigation;

    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.ConfigurationServiceClient.Repository;

    /// <summary>
    /// Controls using relationships of datapoints in graphical edited logic.
    /// </summary>
    public class DataPointUsedByController : IDataPointUsedByController
    {
        private readonly ILogicEditorRepositoryService logicEditorRepositoryService;

        public DataPointUsedByController(ILogicEditorRepositoryService logicEditorRepositoryService)
        {
            this.logicEditorRepositoryService = logicEditorRepositoryService;
        }

        /// <summary>
        /// Gets navigation information for a datapoint.
        /// </summary>
        /// <param name="selectedObject">
        /// The selected object.
        /// </param>
        /// <returns>
        /// The navigation information. If the datapoint isn't used, HasNavigationObject is set to 'false'.
        /// </returns>
        public INavigationInformation GetNavigationInformation(IDataPointModel selectedObject)
        {
            // Scans every logic page and every node on it; the first node with a port bound to the
            // data point ends the search, so the result only says whether any use exists.
            foreach (LogicPageModel logicEdit in this.logicEditorRepositoryService.RetrieveLogicPageModels())
            {
                foreach (INodeModel node in this.logicEditorRepositoryService.RetrieveLogicNodeModels(logicEdit))
                {
                    // Nodes whose runtime could not be built have no ports to inspect and are
                    // skipped.
                    if (node.NodeRuntime != null)
                    {
                        var ports =
                            node.NodeRuntime.Inputs.Concat(node.NodeRuntime.Outputs);

                        // Both inputs and outputs count as uses; ports with no source entity
                        // attached are ignored, and matching is by Id only.
                        if (ports.Any(n => n.SourceEntity != null && n.SourceEntity.Id.Equals(selectedObject.Id)))
                        {
                            return new DataPointNavigationInformation(true, selectedObject.EntityName);
                        }
                    }
                }
            }

            // No port on any page references the data point, so navigation is reported as
            // unavailable with an empty name.
            return new DataPointNavigationInformation(false, string.Empty);
        }

        /// <summary>
        /// Gets an enumerable of all datapoints that use a datapoint.
        /// </summary>
        /// <param name="selectedObject">
        /// The selected object.
        /// </param>
        /// <returns>
        /// an enumerable of datapoints.
        /// </returns>
        public IEnumerable<IServiceObject> GetUsingObjects(IDataPointModel selectedObject)
        {
            // Lazily yields each node bound to the data point, so the repository is only queried
            // as the caller enumerates; a node appears once even if several of its ports match.
            foreach (LogicPageModel logicEdit in this.logicEditorRepositoryService.RetrieveLogicPageModels())
            {
                foreach (INodeModel node in this.logicEditorRepositoryService.RetrieveLogicNodeModels(logicEdit))
                {
                    if (node.NodeRuntime != null)
                    {
                        var ports =
                            node.NodeRuntime.Inputs.Concat(node.NodeRuntime.Outputs);

                        if (ports.Any(n => n.SourceEntity != null && n.SourceEntity.Id.Equals(selectedObject.Id)))
                        {
                            yield return node;
                        }
                    }
                }
            }
        }
    }
}
