/*
 * Declares the steps that turn logic pages into graphs and store them.
 * CreateGraphsForCommissioning yields graphs keyed by metadata, SplitGraphs turns those into byte
 * arrays under the same keys, and UpdateRepository takes those arrays with the known graph
 * metadata and an application URI.
 */
using System.Collections.Generic;
using Sollemex.LogicModule.Editor.Models;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using LogicModule.Engine.Core.LogicPageModel;

namespace Sollemex.LogicModule.Editor.Controller
{
    public interface IGraphController
    {
        IList<KeyValuePair<GraphMetadata, LogicGraph>> CreateGraphsForCommissioning(IRepository repository, IEnumerable<LogicPageModel> pages);

        IList<LogicGraph> CreatePageGraphs(IRepository repository, IEnumerable<LogicPageModel> pages);

        IList<KeyValuePair<GraphMetadata, byte[]>> SplitGraphs(IList<KeyValuePair<GraphMetadata, LogicGraph>> graphs, System.Collections.ObjectModel.Collection<string> usedAssemblyZips, Dictionary<string, AssemblyZipMetadata> knownAssemblyZips);

        void UpdateRepository(IList<GraphMetadata> knownGraphs, IEnumerable<KeyValuePair<GraphMetadata, byte[]>> serializedGraphs, IRepository repository, string applicationUri);
    }
}
