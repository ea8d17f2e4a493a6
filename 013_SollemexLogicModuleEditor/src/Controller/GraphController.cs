namespace Sollemex.LogicModule.Editor.Controller
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Security.Cryptography;
    using global::LogicModule.Engine.Core.LogicPageModel;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Universal.Types;
    using Sollemex.LogicModule.Editor.Models;

    /// <summary>
    /// Turns logic pages into the engine's graphs: for the simulation and the validation (one graph per group of
    /// connected nodes), and for the commissioning, which stores each graph serialized as a file of the logic
    /// application and names the node packages (assembly zips) the graphs need.
    /// </summary>
    public class GraphController : IGraphController
    {
        public IList<KeyValuePair<GraphMetadata, LogicGraph>> CreateGraphsForCommissioning(IRepository repository, IEnumerable<LogicPageModel> pages)
        {
            var result = new List<KeyValuePair<GraphMetadata, LogicGraph>>();
            foreach (var page in pages)
            {
                result.AddRange(this.CreatePageGraphs(repository, new[] { page })
                    .Select(graph => new KeyValuePair<GraphMetadata, LogicGraph>(new GraphMetadata { AppDomain = graph.AppDomainId, IsActive = page.IsActive }, graph)));
            }

            return result;
        }

        /// <summary>
        /// The graphs of a page share the page's application domain; domains are numbered from 1 in page order.
        /// </summary>
        public IList<LogicGraph> CreatePageGraphs(IRepository repository, IEnumerable<LogicPageModel> pages)
        {
            var result = new List<LogicGraph>();
            var appDomainId = 0;
            foreach (var page in pages)
            {
                appDomainId++;
                var pageElements = new PageElements { LogicPageName = page.Name, LogicPageId = page.Id.Id };
                foreach (var node in repository.GetChildren<INodeModel>(page, QualifiedName.LogicNodes))
                {
                    var nodeDescription = node.CreateNodeDescriptionForCommissioning();
                    if (nodeDescription != null)
                    {
                        pageElements.NodeDescriptions[node.Id.Id] = nodeDescription;
                    }
                }

                foreach (var connection in repository.GetChildren<ConnectionModel>(page, QualifiedName.LogicConnections))
                {
                    pageElements.Connections.Add(new KeyValuePair<NodePort, NodePort>(new NodePort(connection.From, connection.FromName), new NodePort(connection.To, connection.ToName)));
                }

                foreach (var graph in pageElements.SplitGraphs())
                {
                    graph.AppDomainId = appDomainId;
                    result.Add(graph);
                }
            }

            return result;
        }

        /// <summary>
        /// Serializes each graph and names it by the hash of its bytes; the file containers its nodes come from are
        /// added to <paramref name="usedAssemblyZips"/> and learn the graph's application domain.
        /// </summary>
        public IList<KeyValuePair<GraphMetadata, byte[]>> SplitGraphs(IList<KeyValuePair<GraphMetadata, LogicGraph>> graphs, Collection<string> usedAssemblyZips, Dictionary<string, AssemblyZipMetadata> knownAssemblyZips)
        {
            var result = new List<KeyValuePair<GraphMetadata, byte[]>>();
            foreach (var graph in graphs)
            {
                byte[] data;
                using (var stream = new MemoryStream())
                {
                    new BinaryFormatter().Serialize(stream, graph.Value);
                    data = stream.ToArray();
                }

                using (var sha = SHA1.Create())
                {
                    graph.Key.Hash = BitConverter.ToString(sha.ComputeHash(data)).Replace("-", string.Empty);
                }

                foreach (var fileId in graph.Value.NodeDescriptions.Values.Select(node => node.FileId).Where(id => id != null).Distinct())
                {
                    usedAssemblyZips.Add(fileId);
                    if (knownAssemblyZips.TryGetValue(fileId, out var assemblyZip))
                    {
                        assemblyZip.AppDomains = (assemblyZip.AppDomains ?? Enumerable.Empty<int>()).Union(new[] { graph.Key.AppDomain }).ToList();
                    }
                }

                result.Add(new KeyValuePair<GraphMetadata, byte[]>(graph.Key, data));
            }

            return result;
        }

        /// <summary>
        /// Stores the serialized graphs as files of the application. A graph whose hash a known graph already has keeps
        /// that file; the known graphs' files that no new graph takes are deleted.
        /// </summary>
        public void UpdateRepository(IList<GraphMetadata> knownGraphs, IEnumerable<KeyValuePair<GraphMetadata, byte[]>> serializedGraphs, IRepository repository, string applicationUri)
        {
            var unusedGraphs = (knownGraphs ?? new List<GraphMetadata>()).Where(graph => graph.Uri != null).ToList();
            foreach (var serializedGraph in serializedGraphs)
            {
                var known = unusedGraphs.FirstOrDefault(graph => graph.Hash == serializedGraph.Key.Hash);
                if (known != null)
                {
                    unusedGraphs.Remove(known);
                    serializedGraph.Key.Uri = known.Uri;
                    continue;
                }

                var file = new FileModel(IdObject.CreateNewId(applicationUri, QualifiedName.Files)) { Data = serializedGraph.Value };
                repository.Create(file);
                serializedGraph.Key.Uri = new Uri(file.Id.UriString, UriKind.RelativeOrAbsolute);
            }

            foreach (var graph in unusedGraphs)
            {
                var file = repository.GetById<FileModel>(new IdObject(graph.Uri.OriginalString));
                if (file != null)
                {
                    repository.Delete(file);
                }
            }
        }
    }
}
